// Stand-in for the ZDockManager library: a group of tool windows shown as tabs inside a DockContainer.
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZDockManager
{
    public class DockSite : Panel
    {
        private TabControl _tabs = new TabControl();
        private List<DockableWindow> _windows = new List<DockableWindow>();

        /// <summary>
        /// 记录的停靠方向；实际停靠的边由所在的DockContainer决定
        /// </summary>
        public DockDirectionType DockDirection { get; set; }
        public DockManager Manager { get; set; }

        internal DockContainer ParentContainer { get; set; }

        public DockSite()
        {
            _tabs.Dock = DockStyle.Fill;
            Controls.Add(_tabs);
        }

        /// <summary>
        /// 添加一个窗口，作为新的页显示
        /// </summary>
        public void AddDockWindow(DockableWindow w)
        {
            TabPage page = new TabPage(w.Text);
            if (w.Content != null)
            {
                w.Content.Dock = DockStyle.Fill;
                page.Controls.Add(w.Content);
            }
            w.Site = this;
            w.Page = page;
            w.Shown = true;
            _windows.Add(w);
            _tabs.TabPages.Add(page);
            if (ParentContainer != null)
            {
                ParentContainer.UpdateSites();
            }
        }

        /// <summary>
        /// 是否还有显示的窗口
        /// </summary>
        internal bool HasShownWindow
        {
            get
            {
                foreach (DockableWindow w in _windows)
                {
                    if (w.Shown)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 显示窗口的页（按添加的顺序插回去）并选中它
        /// </summary>
        internal void ShowDockWindow(DockableWindow w)
        {
            if (!w.Shown)
            {
                int index = 0;
                foreach (DockableWindow other in _windows)
                {
                    if (other == w)
                    {
                        break;
                    }
                    if (other.Shown)
                    {
                        index++;
                    }
                }
                _tabs.TabPages.Insert(index, w.Page);
                w.Shown = true;
            }
            _tabs.SelectedTab = w.Page;
        }

        /// <summary>
        /// 移走窗口的页，内容保留以便再次显示
        /// </summary>
        internal void HideDockWindow(DockableWindow w)
        {
            if (w.Shown)
            {
                // 先选中相邻的页再移除（Mono移除选中页后新选中的页不显示内容）
                if (_tabs.SelectedTab == w.Page && _tabs.TabCount > 1)
                {
                    int index = _tabs.SelectedIndex;
                    _tabs.SelectedIndex = index > 0 ? index - 1 : 1;
                }
                _tabs.TabPages.Remove(w.Page);
                w.Shown = false;
            }
        }
    }
}
