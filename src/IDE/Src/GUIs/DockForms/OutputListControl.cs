/*
 * Shows output in a single-column list view, one item per line, fed either with whole lines
 * (AddLine, AddItem) or with console-style fragments (AppendText). AddItem, ClearMessage and
 * AppendText share _curLineItem, the line AppendText may still extend; the first two reset it so
 * the next fragment starts a new item. Calls from other threads are marshalled to the UI thread,
 * with BeginInvoke for the void methods and Invoke for GetAllText, which must return a value. A
 * left double-click on an item raises OnLeftButtonDbClick with the item's text and, when AddItem
 * stored one, its file location.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// 输出列表：每行一项，双击一行发出OnLeftButtonDbClick。
    /// 所有方法都可以在任意线程调用。
    /// </summary>
    public class OutputListControl : UserControl
    {
        #region 成员
        private DoubleClickListView listViewOutput;
        private ColumnHeader columnText;
        /// <summary>
        /// 还没有换行的当前行，null表示当前行为空
        /// </summary>
        private ListViewItem _curLineItem = null;

        /// <summary>
        /// 行所对应的文件位置
        /// </summary>
        private class LineLocation
        {
            /// <summary>
            /// Kept in the item's Tag by AddItem and read back on double-click; items without a Tag
            /// are plain text lines.
            /// </summary>
            public string FilePath;
            public int Line;
        }
        #endregion

        /// <summary>
        /// 左键双击一行
        /// </summary>
        public event EventHandler<JumpToFileLineEventArgs> OnLeftButtonDbClick;

        #region 构造函数
        public OutputListControl()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.listViewOutput = new DoubleClickListView();
            this.columnText = new ColumnHeader();
            this.SuspendLayout();

            this.columnText.Text = "";
            this.columnText.Width = 1600;

            this.listViewOutput.Columns.Add(this.columnText);
            this.listViewOutput.Dock = DockStyle.Fill;
            this.listViewOutput.View = View.Details;
            this.listViewOutput.HeaderStyle = ColumnHeaderStyle.None;
            this.listViewOutput.FullRowSelect = true;
            this.listViewOutput.MultiSelect = false;
            this.listViewOutput.HideSelection = false;
            this.listViewOutput.Font = new Font(FontFamily.GenericMonospace, 9F);
            this.listViewOutput.MouseDoubleClick += new MouseEventHandler(listViewOutput_MouseDoubleClick);
            this.listViewOutput.Resize += new EventHandler(listViewOutput_Resize);

            this.Controls.Add(this.listViewOutput);
            this.ResumeLayout(false);
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 添加一行普通文本
        /// </summary>
        public void AddLine(string text)
        {
            AddItem(text, null, 0);
        }

        /// <summary>
        /// 添加一行，并记录它对应的文件和行号（filePath为null时是普通行）
        /// </summary>
        public void AddItem(string text, string filePath, int line)
        {
            if (InvokeRequired)
            {
                // BeginInvoke only queues the call, so when called off the UI thread this returns
                // before the item exists.
                BeginInvoke(new Action<string, string, int>(AddItem), text, filePath, line);
                return;
            }
            ListViewItem item = new ListViewItem(text);
            if (filePath != null)
            {
                item.Tag = new LineLocation() { FilePath = filePath, Line = line };
            }
            // Closes any line left open by AppendText, so later fragments start a new item instead
            // of being appended onto this one.
            _curLineItem = null;
            listViewOutput.Items.Add(item);
            item.EnsureVisible();
        }

        /// <summary>
        /// 清空所有行
        /// </summary>
        public void ClearMessage()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(ClearMessage));
                return;
            }
            _curLineItem = null;
            listViewOutput.Items.Clear();
        }

        /// <summary>
        /// 所有行的文本，行之间用\r\n分隔
        /// </summary>
        public string GetAllText()
        {
            if (InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has built the string.
                return (string)Invoke(new Func<string>(GetAllText));
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < listViewOutput.Items.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append("\r\n");
                }
                sb.Append(listViewOutput.Items[i].Text);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 像控制台一样追加文本：文本接在当前行后面，遇到\r\n或\n换行
        /// </summary>
        internal void AppendText(string s)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(AppendText), s);
                return;
            }
            if (string.IsNullOrEmpty(s))
            {
                return;
            }
            // "a\r\nb" and "a\nb" both split into ["a","b"]; every element after the first marks
            // one line break.
            string[] parts = s.Replace("\r\n", "\n").Split('\n');
            ListViewItem last = null;
            for (int i = 0; i < parts.Length; i++)
            {
                if (i > 0)
                {
                    //换行：当前行为空时留下一个空行
                    if (_curLineItem == null)
                    {
                        // The blank item is not kept in _curLineItem, so following text starts
                        // another item. Example: with "x" open, "\n\n" adds no item on the first
                        // break and one blank item on the second, like a console.
                        last = listViewOutput.Items.Add("");
                    }
                    _curLineItem = null;
                }
                // Drops a lone trailing \r, such as when a \r\n pair arrives split across two
                // calls.
                string part = parts[i].TrimEnd('\r');
                if (part.Length > 0)
                {
                    if (_curLineItem == null)
                    {
                        _curLineItem = listViewOutput.Items.Add(part);
                    }
                    else
                    {
                        // Extends the open item, so "ab" followed by "cd" shows one line "abcd".
                        _curLineItem.Text += part;
                    }
                    last = _curLineItem;
                }
            }
            // Scrolls once, to the last item touched, rather than once per part.
            if (last != null)
            {
                last.EnsureVisible();
            }
        }
        #endregion

        #region 事件处理
        private void listViewOutput_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            ListViewItem item = listViewOutput.GetItemAt(e.X, e.Y);
            // Clicks on empty space, or with no subscriber, do nothing.
            if (item == null || OnLeftButtonDbClick == null)
            {
                return;
            }
            JumpToFileLineEventArgs args = new JumpToFileLineEventArgs();
            args.LineText = item.Text;
            LineLocation loc = item.Tag as LineLocation;
            // Plain lines set only LineText.
            if (loc != null)
            {
                args.FilePath = loc.FilePath;
                args.Line = loc.Line;
            }
            OnLeftButtonDbClick(this, args);
        }

        private void listViewOutput_Resize(object sender, EventArgs e)
        {
            //单列，至少与窗口同宽
            int w = listViewOutput.ClientSize.Width;
            // The column only grows: it starts at 1600 so long lines are not cut off, and widens
            // when the view gets wider than that.
            if (w > columnText.Width)
            {
                columnText.Width = w;
            }
        }
        #endregion
    }
}
