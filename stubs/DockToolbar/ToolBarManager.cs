// Stand-in for the DockToolbar library: keeps the main form's tool strips in one panel docked at the top.
using System;
using System.Windows.Forms;

namespace DockToolbar
{
    public class ToolBarManager
    {
        private ToolBarPanel _top = new ToolBarPanel();

        /// <summary>
        /// 顶部工具条面板：各工具条从左到右排列，放不下时换行，隐藏的工具条不占位置
        /// </summary>
        public Control Top
        {
            get { return _top; }
        }

        public ToolBarManager(ScrollableControl host, Form owner)
        {
            _top.Dock = DockStyle.Top;
        }

        /// <summary>
        /// 把工具条移到顶部面板中，排在已有的后面
        /// </summary>
        public void AddControl(ToolStrip t)
        {
            t.Dock = DockStyle.None;
            t.VisibleChanged += new EventHandler(strip_VisibleChanged);
            _top.Controls.Add(t);
            // 新加的控件在Controls的最后，排列时按Controls的顺序
        }

        private void strip_VisibleChanged(object sender, EventArgs e)
        {
            _top.PerformLayout();
        }

        /// <summary>
        /// 按行排列工具条并把自身高度设为各行高度之和
        /// </summary>
        private class ToolBarPanel : Panel
        {
            protected override void OnLayout(LayoutEventArgs levent)
            {
                base.OnLayout(levent);
                // 面板还没显示时子控件的Visible都是false，等显示后再排列
                if (!Visible)
                {
                    return;
                }
                int x = 0;
                int y = 0;
                int rowHeight = 0;
                foreach (Control c in Controls)
                {
                    if (!c.Visible)
                    {
                        continue;
                    }
                    if (x > 0 && x + c.Width > ClientSize.Width)
                    {
                        x = 0;
                        y += rowHeight;
                        rowHeight = 0;
                    }
                    c.Location = new System.Drawing.Point(x, y);
                    x += c.Width;
                    rowHeight = Math.Max(rowHeight, c.Height);
                }
                Height = y + rowHeight;
            }

            protected override void OnVisibleChanged(EventArgs e)
            {
                base.OnVisibleChanged(e);
                PerformLayout();
            }
        }
    }
}
