// Stand-in for the ZDockManager library: one tool window (a tab of a DockSite).
using System.Windows.Forms;

namespace ZDockManager
{
    public class DockableWindow
    {
        private string _text;

        /// <summary>
        /// 窗口内容，填满窗口所在的页
        /// </summary>
        public Control Content { get; set; }

        /// <summary>
        /// 页标题，未设置时取Content.Text
        /// </summary>
        public string Text
        {
            get
            {
                if (_text != null)
                {
                    return _text;
                }
                return Content == null ? "" : Content.Text;
            }
            set
            {
                _text = value;
                if (Page != null)
                {
                    Page.Text = Text;
                }
            }
        }

        #region 停靠状态（DockSite使用）
        internal DockSite Site { get; set; }
        internal TabPage Page { get; set; }
        internal bool Shown { get; set; }
        #endregion
    }
}
