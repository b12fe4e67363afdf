// Stand-in for the ZGuiLib library: a control showing its Z3DTabPages as tabs (tabs at the bottom).
using System.Windows.Forms;

namespace ZGuiLib
{
    public class Z3DTabCtrl : Control
    {
        private TabControl _tabs = new TabControl();
        private ImageList _images = new ImageList();

        public Z3DTabCtrl()
        {
            _tabs.Dock = DockStyle.Fill;
            _tabs.Alignment = TabAlignment.Bottom;
            _tabs.ImageList = _images;
            Controls.Add(_tabs);
        }

        /// <summary>
        /// 添加一页，页的Content填满该页
        /// </summary>
        public void AddPage(Z3DTabPage p)
        {
            TabPage page = new TabPage(p.Text);
            if (p.Img != null)
            {
                _images.Images.Add(p.Img);
                page.ImageIndex = _images.Images.Count - 1;
            }
            page.Controls.Add(p.Content);
            _tabs.TabPages.Add(page);
        }

        /// <summary>
        /// 移除所有页（各页的Content保留）
        /// </summary>
        public void ClearPages()
        {
            foreach (TabPage page in _tabs.TabPages)
            {
                page.Controls.Clear();
            }
            _tabs.TabPages.Clear();
            _images.Images.Clear();
        }
    }
}
