// Stand-in for the ZDockManager library: the four edge containers around the main form, showing and hiding
// tool windows, and the document area (one tab per open document) in the middle.
using System;
using System.Windows.Forms;

namespace ZDockManager
{
    public class DockManager
    {
        #region 成员
        private TabControl _documentTabs = new TabControl();
        private ContextMenuStrip _documentMenu = new ContextMenuStrip();
        private TabPage _menuPage;                  //右键菜单所针对的页
        private Control _clientWindow;
        private Control _lastActiveDocument;
        #endregion

        /// <summary>
        /// 记录是否允许浮动；浮动窗口未实现
        /// </summary>
        public bool CanFloat { get; set; }

        public DockContainer DockContainerLeft { get; private set; }
        public DockContainer DockContainerRight { get; private set; }
        public DockContainer DockContainerTop { get; private set; }
        public DockContainer DockContainerBottom { get; private set; }

        /// <summary>
        /// 当前选中的文档页的控件，没有文档时为null
        /// </summary>
        public Control ActiveDocument
        {
            get
            {
                TabPage page = _documentTabs.SelectedTab;
                return page == null ? null : page.Tag as Control;
            }
        }

        public event EventHandler ActiveDocumentChanged;

        public DockManager(Form owner)
        {
            DockContainerLeft = new DockContainer(DockDirectionType.Left);
            DockContainerRight = new DockContainer(DockDirectionType.Right);
            DockContainerTop = new DockContainer(DockDirectionType.Top);
            DockContainerBottom = new DockContainer(DockDirectionType.Bottom);

            #region 文档区
            _documentTabs.Dock = DockStyle.Fill;
            _documentTabs.SelectedIndexChanged += new EventHandler(_documentTabs_SelectedIndexChanged);
            _documentTabs.MouseUp += new MouseEventHandler(_documentTabs_MouseUp);
            ToolStripMenuItem closeItem = new ToolStripMenuItem("关闭");
            closeItem.Click += new EventHandler(closeItem_Click);
            _documentMenu.Items.Add(closeItem);
            #endregion
        }

        #region 停靠窗口
        /// <summary>
        /// 文档区：一个填充的TabControl
        /// </summary>
        public Control GetDocumentWindow()
        {
            return _documentTabs;
        }

        /// <summary>
        /// 设置填充在各停靠容器中间的窗口
        /// </summary>
        public void SetClientWindow(Control c)
        {
            _clientWindow = c;
            _clientWindow.Dock = DockStyle.Fill;
        }

        public void ShowWindow(DockableWindow w)
        {
            if (w.Site == null)
            {
                return;
            }
            w.Site.ShowDockWindow(w);
            if (w.Site.ParentContainer != null)
            {
                w.Site.ParentContainer.UpdateSites();
            }
        }

        public void HideWindow(DockableWindow w)
        {
            if (w.Site == null)
            {
                return;
            }
            w.Site.HideDockWindow(w);
            if (w.Site.ParentContainer != null)
            {
                w.Site.ParentContainer.UpdateSites();
            }
        }

        public bool IsWindowVisible(DockableWindow w)
        {
            return w.Site != null && w.Site.ParentContainer != null && w.Shown;
        }
        #endregion

        #region 文档
        /// <summary>
        /// 为文档添加一页并选中；文档被释放或（窗体）关闭后自动移除该页
        /// </summary>
        public void AddDocument(Control doc, string title)
        {
            TabPage page = new TabPage(title);
            page.Tag = doc;
            Form form = doc as Form;
            if (form != null)
            {
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
                form.FormClosed += new FormClosedEventHandler(doc_FormClosed);
            }
            doc.Disposed += new EventHandler(doc_Disposed);
            doc.Dock = DockStyle.Fill;
            page.Controls.Add(doc);
            doc.Visible = true;
            _documentTabs.TabPages.Add(page);
            _documentTabs.SelectedTab = page;
            CheckActiveDocument();
        }

        public void ActivateDocument(Control doc)
        {
            TabPage page = FindDocumentPage(doc);
            if (page != null)
            {
                _documentTabs.SelectedTab = page;
                CheckActiveDocument();
            }
        }

        private TabPage FindDocumentPage(Control doc)
        {
            foreach (TabPage page in _documentTabs.TabPages)
            {
                if (page.Tag == doc)
                {
                    return page;
                }
            }
            return null;
        }

        private void RemoveDocument(Control doc)
        {
            TabPage page = FindDocumentPage(doc);
            if (page == null)
            {
                return;
            }
            // 先选中相邻的页再移除（Mono移除选中页后新选中的页不显示内容）
            if (_documentTabs.SelectedTab == page && _documentTabs.TabCount > 1)
            {
                int index = _documentTabs.SelectedIndex;
                _documentTabs.SelectedIndex = index > 0 ? index - 1 : 1;
            }
            // 先从页中移除文档（焦点在文档中时，Mono移除最后一页会把焦点交给已没有页的TabControl而出错）
            page.Controls.Remove(doc);
            _documentTabs.TabPages.Remove(page);
            page.Dispose();
            CheckActiveDocument();
        }

        /// <summary>
        /// 当前文档变了就发出ActiveDocumentChanged
        /// </summary>
        private void CheckActiveDocument()
        {
            Control active = ActiveDocument;
            if (active == _lastActiveDocument)
            {
                return;
            }
            _lastActiveDocument = active;
            if (ActiveDocumentChanged != null)
            {
                ActiveDocumentChanged(this, EventArgs.Empty);
            }
        }

        private void doc_FormClosed(object sender, FormClosedEventArgs e)
        {
            RemoveDocument((Control)sender);
        }

        private void doc_Disposed(object sender, EventArgs e)
        {
            RemoveDocument((Control)sender);
        }

        private void _documentTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            CheckActiveDocument();
        }

        /// <summary>
        /// 在页标签上点右键：选中该页并弹出“关闭”菜单
        /// </summary>
        private void _documentTabs_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            for (int i = 0; i < _documentTabs.TabCount; i++)
            {
                if (_documentTabs.GetTabRect(i).Contains(e.Location))
                {
                    _menuPage = _documentTabs.TabPages[i];
                    _documentTabs.SelectedIndex = i;
                    _documentMenu.Show(_documentTabs, e.Location);
                    return;
                }
            }
        }

        private void closeItem_Click(object sender, EventArgs e)
        {
            if (_menuPage == null)
            {
                return;
            }
            Control doc = _menuPage.Tag as Control;
            _menuPage = null;
            Form form = doc as Form;
            if (form != null)
            {
                form.Close();
            }
            else if (doc != null)
            {
                doc.Dispose();
            }
        }
        #endregion
    }
}
