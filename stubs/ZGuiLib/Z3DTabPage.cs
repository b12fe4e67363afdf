// Stand-in for the ZGuiLib library: one page of a Z3DTabCtrl.
using System.Drawing;
using System.Windows.Forms;

namespace ZGuiLib
{
    public class Z3DTabPage
    {
        /// <summary>
        /// 页标题
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// 页标签上的图标
        /// </summary>
        public Image Img { get; set; }

        /// <summary>
        /// 页的内容面板，把要显示的控件加到它里面
        /// </summary>
        public Control Content { get; private set; }

        public Z3DTabPage()
        {
            Content = new Panel();
            Content.Dock = DockStyle.Fill;
        }
    }
}
