// Stand-in for the ZGuiDoc editor library: the text editor control of the IDE's documents and of the disassembly
// window. Plain text in a RichTextBox (no syntax colouring), an icon bar on the left for line marks (breakpoint,
// PC, error, warning), an optional line-number gutter, and its own undo/redo stack of text changes.
// Text always holds "\n" line breaks; lines are 1-based, columns 0-based.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZGuiDoc
{
    public class EditorControl : UserControl
    {
        #region 内部类
        /// <summary>
        /// 文本框：编辑快捷键交给编辑器处理（纯文本剪贴板、自己的撤销栈）
        /// </summary>
        private class EditBox : RichTextBox
        {
            private EditorControl owner;

            public EditBox(EditorControl owner)
            {
                this.owner = owner;
            }

            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                switch (keyData)
                {
                    case Keys.Control | Keys.Z:
                        owner.Undo();
                        return true;
                    case Keys.Control | Keys.Y:
                    case Keys.Control | Keys.Shift | Keys.Z:
                        owner.Redo();
                        return true;
                    case Keys.Control | Keys.V:
                    case Keys.Shift | Keys.Insert:
                        owner.DoPaste();
                        return true;
                    case Keys.Control | Keys.X:
                    case Keys.Shift | Keys.Delete:
                        owner.DoCut();
                        return true;
                    case Keys.Control | Keys.C:
                    case Keys.Control | Keys.Insert:
                        owner.DoCopy();
                        return true;
                    case Keys.Control | Keys.A:
                        owner.DoSelectAll();
                        return true;
                }
                return base.ProcessCmdKey(ref msg, keyData);
            }

            /// <summary>
            /// 点击时取得焦点：主窗体没有焦点时（如对话框关闭后）Mono点击只改变ActiveControl，不给文本框焦点
            /// </summary>
            protected override void OnMouseDown(MouseEventArgs e)
            {
                Focus();
                base.OnMouseDown(e);
            }

            protected override void OnGotFocus(EventArgs e)
            {
                base.OnGotFocus(e);
                owner.RaiseEnter();
            }
        }

        /// <summary>
        /// 左边的图标栏和行号栏
        /// </summary>
        private class MarginPanel : Panel
        {
            public MarginPanel()
            {
                DoubleBuffered = true;
                ResizeRedraw = true;
            }
        }

        /// <summary>
        /// 一次文本修改：在Start处删除Removed，插入Inserted
        /// </summary>
        private class EditAction
        {
            public int Start;
            public string Removed;
            public string Inserted;
        }
        #endregion

        #region 成员
        private const int ICON_BAR_WIDTH = 18;

        private EditBox textBox;
        private MarginPanel iconBar;
        private MarginPanel lineNumberBar;
        private TextAreaControl textAreaControl;

        private string curText = "";                     //文本框当前内容（与textBox.Text同步）
        private bool suppressTextEvent = false;          //程序内部修改文本时不记录撤销
        private List<EditAction> undoStack = new List<EditAction>();
        private List<EditAction> redoStack = new List<EditAction>();
        private bool canMerge = false;                   //下一次输入可以并入上一个撤销项

        private Dictionary<LineMark, List<int>> marks = new Dictionary<LineMark, List<int>>();

        public event EventHandler<int> IconBarClick;
        public event EventHandler CaretMoved;
        #endregion

        #region 构造函数
        public EditorControl()
        {
            foreach (LineMark m in Enum.GetValues(typeof(LineMark)))
            {
                marks[m] = new List<int>();
            }
            textAreaControl = new TextAreaControl(this);

            textBox = new EditBox(this);
            textBox.Dock = DockStyle.Fill;
            textBox.BorderStyle = BorderStyle.None;
            textBox.WordWrap = false;
            textBox.ScrollBars = RichTextBoxScrollBars.Both;
            textBox.AcceptsTab = true;
            textBox.DetectUrls = false;
            textBox.HideSelection = false;
            textBox.BackColor = SystemColors.Window;
            textBox.TextChanged += new EventHandler(textBox_TextChanged);
            textBox.SelectionChanged += new EventHandler(textBox_SelectionChanged);
            textBox.VScroll += new EventHandler(textBox_Scrolled);
            textBox.Resize += new EventHandler(textBox_Scrolled);
            textBox.MouseWheel += new MouseEventHandler(textBox_MouseWheel);

            lineNumberBar = new MarginPanel();
            lineNumberBar.Dock = DockStyle.Left;
            lineNumberBar.BackColor = Color.FromArgb(240, 240, 240);
            lineNumberBar.Paint += new PaintEventHandler(lineNumberBar_Paint);

            iconBar = new MarginPanel();
            iconBar.Dock = DockStyle.Left;
            iconBar.Width = ICON_BAR_WIDTH;
            iconBar.BackColor = Color.FromArgb(228, 228, 228);
            iconBar.Paint += new PaintEventHandler(iconBar_Paint);
            iconBar.MouseDown += new MouseEventHandler(iconBar_MouseDown);

            Panel spacer = new Panel();     //行号和文字之间的空白
            spacer.Dock = DockStyle.Left;
            spacer.Width = 4;
            spacer.BackColor = SystemColors.Window;

            // 先加入的先停靠：文本框最后布局，占满剩余部分
            Controls.Add(textBox);
            Controls.Add(spacer);
            Controls.Add(lineNumberBar);
            Controls.Add(iconBar);
            Font = new Font(FontFamily.GenericMonospace, 10F);
            UpdateLineNumberWidth();
        }
        #endregion

        #region 属性
        public bool IsIconBarVisible
        {
            get { return iconBar.Visible; }
            set { iconBar.Visible = value; }
        }

        public bool ShowLineNumbers
        {
            get { return lineNumberBar.Visible; }
            set { lineNumberBar.Visible = value; }
        }

        public bool ReadOnly
        {
            get { return textBox.ReadOnly; }
            set
            {
                textBox.ReadOnly = value;
                textBox.BackColor = SystemColors.Window;
            }
        }

        /// <summary>
        /// 全部文本；设置时清空撤销记录
        /// </summary>
        public override string Text
        {
            get { return curText; }
            set
            {
                string text = NormalizeText(value);
                suppressTextEvent = true;
                textBox.Text = text;
                textBox.Select(0, 0);
                suppressTextEvent = false;
                curText = textBox.Text;
                undoStack.Clear();
                redoStack.Clear();
                canMerge = false;
                UpdateLineNumberWidth();
                InvalidateMargins();
                OnTextChanged(EventArgs.Empty);
                OnCaretMoved();
            }
        }

        public TextAreaControl ActiveTextAreaControl
        {
            get { return textAreaControl; }
        }

        /// <summary>
        /// 光标所在行（从1开始）
        /// </summary>
        public int CaretLine
        {
            get { return GetLineOfOffset(textBox.SelectionStart); }
        }

        /// <summary>
        /// 光标所在列（从0开始）
        /// </summary>
        public int CaretColumn
        {
            get
            {
                int pos = Math.Min(textBox.SelectionStart, curText.Length);
                return pos - GetLineStart(GetLineOfOffset(pos));
            }
        }

        public int SelectionStart
        {
            get { return textBox.SelectionStart; }
        }

        /// <summary>
        /// 选中的字符数（Mono的RichTextBox的SelectionLength把选区中的每个换行算作两个字符，选中文本的长度是对的）
        /// </summary>
        public int SelectionLength
        {
            get { return textBox.SelectedText.Length; }
        }

        /// <summary>
        /// 选中的文本；设置时替换选中部分（可撤销）
        /// </summary>
        public string SelectedText
        {
            get
            {
                int start = Math.Min(textBox.SelectionStart, curText.Length);
                int len = Math.Min(SelectionLength, curText.Length - start);
                return curText.Substring(start, len);
            }
            set
            {
                int start = Math.Min(textBox.SelectionStart, curText.Length);
                int len = Math.Min(SelectionLength, curText.Length - start);
                string text = NormalizeText(value);
                // 只替换真正不同的部分，其余行上的标记不受影响
                int prefix = 0;
                while (prefix < len && prefix < text.Length && curText[start + prefix] == text[prefix])
                {
                    prefix++;
                }
                int suffix = 0;
                while (suffix < len - prefix && suffix < text.Length - prefix
                    && curText[start + len - 1 - suffix] == text[text.Length - 1 - suffix])
                {
                    suffix++;
                }
                EditAction action = new EditAction();
                action.Start = start + prefix;
                action.Removed = curText.Substring(start + prefix, len - prefix - suffix);
                action.Inserted = text.Substring(prefix, text.Length - prefix - suffix);
                canMerge = false;
                if (action.Removed.Length > 0 || action.Inserted.Length > 0)
                {
                    undoStack.Add(action);
                    redoStack.Clear();
                    ApplyAction(action.Start, action.Removed.Length, action.Inserted);
                }
                textBox.Select(start + text.Length, 0);
            }
        }

        public string[] Lines
        {
            get { return curText.Split('\n'); }
        }

        private int LineCount
        {
            get
            {
                int count = 1;
                for (int i = 0; i < curText.Length; i++)
                {
                    if (curText[i] == '\n')
                    {
                        count++;
                    }
                }
                return count;
            }
        }
        #endregion

        #region 编辑操作
        public void DoCopy()
        {
            string s = SelectedText;
            if (s.Length > 0)
            {
                Clipboard.SetText(s.Replace("\n", Environment.NewLine));
            }
        }

        public void DoCut()
        {
            if (textBox.ReadOnly || SelectionLength == 0)
            {
                return;
            }
            DoCopy();
            SelectedText = "";
        }

        public void DoPaste()
        {
            if (textBox.ReadOnly || !Clipboard.ContainsText())
            {
                return;
            }
            SelectedText = Clipboard.GetText();
            textBox.ScrollToCaret();
        }

        /// <summary>
        /// 删除选中的文本，没有选中时删除光标后的一个字符
        /// </summary>
        public void DoDelete()
        {
            if (textBox.ReadOnly)
            {
                return;
            }
            if (SelectionLength == 0)
            {
                if (SelectionStart >= curText.Length)
                {
                    return;
                }
                textBox.Select(SelectionStart, 1);
            }
            SelectedText = "";
        }

        public void DoSelectAll()
        {
            textBox.Select(0, curText.Length);        //Mono的SelectAll在光标位于末尾的空行时什么也不选
        }

        public void Undo()
        {
            if (undoStack.Count == 0)
            {
                return;
            }
            EditAction action = undoStack[undoStack.Count - 1];
            undoStack.RemoveAt(undoStack.Count - 1);
            redoStack.Add(action);
            canMerge = false;
            ApplyAction(action.Start, action.Inserted.Length, action.Removed);
            textBox.ScrollToCaret();
        }

        public void Redo()
        {
            if (redoStack.Count == 0)
            {
                return;
            }
            EditAction action = redoStack[redoStack.Count - 1];
            redoStack.RemoveAt(redoStack.Count - 1);
            undoStack.Add(action);
            canMerge = false;
            ApplyAction(action.Start, action.Removed.Length, action.Inserted);
            textBox.ScrollToCaret();
        }

        /// <summary>
        /// 选中一段文本并滚动到可见
        /// </summary>
        public void Select(int start, int length)
        {
            start = Math.Max(0, Math.Min(start, curText.Length));
            length = Math.Max(0, Math.Min(length, curText.Length - start));
            textBox.Select(start, length);
            textBox.ScrollToCaret();
        }

        /// <summary>
        /// 光标移到指定行列（不选中），并滚动到可见
        /// </summary>
        public void GotoLine(int line, int column)
        {
            line = Math.Max(1, Math.Min(line, LineCount));
            int start = GetLineStart(line);
            int end = curText.IndexOf('\n', start);
            if (end < 0)
            {
                end = curText.Length;
            }
            int pos = start + Math.Max(0, Math.Min(column, end - start));
            textBox.Select(pos, 0);
            textBox.ScrollToCaret();
            InvalidateMargins();
        }

        /// <summary>
        /// 行首的字符位置（行从1开始）
        /// </summary>
        public int GetLineStart(int line)
        {
            int pos = 0;
            for (int i = 1; i < line; i++)
            {
                int n = curText.IndexOf('\n', pos);
                if (n < 0)
                {
                    break;
                }
                pos = n + 1;
            }
            return pos;
        }
        #endregion

        #region 行标记
        public void SetLineMark(int line, LineMark m)
        {
            if (!marks[m].Contains(line))
            {
                marks[m].Add(line);
                InvalidateMargins();
            }
        }

        public void ClearLineMark(int line, LineMark m)
        {
            if (marks[m].Remove(line))
            {
                InvalidateMargins();
            }
        }

        public void ClearLineMarks(LineMark m)
        {
            marks[m].Clear();
            InvalidateMargins();
        }

        public bool HasLineMark(int line, LineMark m)
        {
            return marks[m].Contains(line);
        }

        public List<int> GetMarkedLines(LineMark m)
        {
            List<int> list = new List<int>(marks[m]);
            list.Sort();
            return list;
        }

        /// <summary>
        /// 文本修改后移动标记：被删掉的行上的标记去掉，后面的行跟着移动
        /// </summary>
        private void ShiftMarks(int start, string removed, string inserted)
        {
            int removedLines = CountLineBreaks(removed);
            int delta = CountLineBreaks(inserted) - removedLines;
            if (removedLines == 0 && delta == 0)
            {
                return;
            }
            int line = GetLineOfOffset(start);
            // 在行首修改时这一行本身也跟着移动
            int first = (start == GetLineStart(line)) ? line : line + 1;
            foreach (List<int> list in marks.Values)
            {
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (list[i] >= first + removedLines)
                    {
                        list[i] += delta;
                    }
                    else if (list[i] >= first)
                    {
                        list.RemoveAt(i);
                    }
                }
            }
        }
        #endregion

        #region 内部函数
        private static string NormalizeText(string s)
        {
            if (s == null)
            {
                return "";
            }
            return s.Replace("\r\n", "\n").Replace('\r', '\n');
        }

        private static int CountLineBreaks(string s)
        {
            int count = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\n')
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 字符位置所在的行（从1开始）
        /// </summary>
        private int GetLineOfOffset(int pos)
        {
            pos = Math.Min(pos, curText.Length);
            int line = 1;
            for (int i = 0; i < pos; i++)
            {
                if (curText[i] == '\n')
                {
                    line++;
                }
            }
            return line;
        }

        /// <summary>
        /// 程序内部替换一段文本（撤销、重做、粘贴等），光标停在新文本之后
        /// </summary>
        private void ApplyAction(int start, int length, string text)
        {
            string removed = curText.Substring(start, length);
            ShiftMarks(start, removed, text);
            bool readOnly = textBox.ReadOnly;
            suppressTextEvent = true;
            textBox.ReadOnly = false;
            // Mono的RichTextBox替换多行选区时会丢掉或留下文字，整段文本一起换；
            // 换之前先取消选区，否则文本变短后Mono滚动时还会读旧选区里已经不存在的行
            textBox.Select(start, 0);
            textBox.Text = curText.Substring(0, start) + text + curText.Substring(start + length);
            textBox.Select(start + text.Length, 0);
            textBox.ScrollToCaret();
            textBox.ReadOnly = readOnly;
            textBox.BackColor = SystemColors.Window;
            suppressTextEvent = false;
            curText = textBox.Text;
            AfterTextChanged();
        }

        private void AfterTextChanged()
        {
            UpdateLineNumberWidth();
            InvalidateMargins();
            OnTextChanged(EventArgs.Empty);
            OnCaretMoved();
        }

        /// <summary>
        /// 用户在文本框里的修改：和修改前的文本比较，得到修改的部分，记入撤销栈
        /// </summary>
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            if (suppressTextEvent)
            {
                return;
            }
            string newText = textBox.Text;
            string oldText = curText;
            int prefix = 0;
            int maxPrefix = Math.Min(oldText.Length, newText.Length);
            while (prefix < maxPrefix && oldText[prefix] == newText[prefix])
            {
                prefix++;
            }
            int suffix = 0;
            int maxSuffix = maxPrefix - prefix;
            while (suffix < maxSuffix && oldText[oldText.Length - 1 - suffix] == newText[newText.Length - 1 - suffix])
            {
                suffix++;
            }
            if (prefix == oldText.Length && prefix == newText.Length)
            {
                return;
            }
            EditAction action = new EditAction();
            action.Start = prefix;
            action.Removed = oldText.Substring(prefix, oldText.Length - prefix - suffix);
            action.Inserted = newText.Substring(prefix, newText.Length - prefix - suffix);
            // 位置不唯一时（如在相同字符旁输入或删除），以光标位置为准
            int caret = textBox.SelectionStart;
            if (action.Removed.Length == 0)
            {
                int start = caret - action.Inserted.Length;
                if (start >= 0 && start < prefix
                    && newText.Substring(start + action.Inserted.Length, prefix - start) == oldText.Substring(start, prefix - start))
                {
                    action.Start = start;
                    action.Inserted = newText.Substring(start, action.Inserted.Length);
                }
            }
            else if (action.Inserted.Length == 0)
            {
                if (caret < prefix
                    && newText.Substring(caret, prefix - caret) == oldText.Substring(caret + action.Removed.Length, prefix - caret))
                {
                    action.Start = caret;
                    action.Removed = oldText.Substring(caret, action.Removed.Length);
                }
            }

            ShiftMarks(action.Start, action.Removed, action.Inserted);
            curText = newText;
            if (!(canMerge && MergeAction(action)))
            {
                undoStack.Add(action);
            }
            redoStack.Clear();
            canMerge = true;
            AfterTextChanged();
        }

        /// <summary>
        /// 连续输入或连续删除的单个字符并成一个撤销项（换行后和单词后的空白另起一项）
        /// </summary>
        private bool MergeAction(EditAction action)
        {
            if (undoStack.Count == 0)
            {
                return false;
            }
            EditAction last = undoStack[undoStack.Count - 1];
            if (action.Removed.Length == 0 && action.Inserted.Length == 1 && action.Inserted != "\n"
                && last.Inserted.Length > 0 && last.Start + last.Inserted.Length == action.Start)
            {
                char prev = last.Inserted[last.Inserted.Length - 1];
                if (prev == '\n' || (char.IsWhiteSpace(action.Inserted[0]) && !char.IsWhiteSpace(prev)))
                {
                    return false;
                }
                last.Inserted += action.Inserted;
                return true;
            }
            if (action.Inserted.Length == 0 && action.Removed.Length == 1 && action.Removed != "\n"
                && last.Inserted.Length == 0 && last.Removed.IndexOf('\n') < 0)
            {
                if (action.Start + 1 == last.Start)         //退格
                {
                    last.Start = action.Start;
                    last.Removed = action.Removed + last.Removed;
                    return true;
                }
                if (action.Start == last.Start)             //Delete键
                {
                    last.Removed += action.Removed;
                    return true;
                }
            }
            return false;
        }

        private void textBox_SelectionChanged(object sender, EventArgs e)
        {
            if (suppressTextEvent)
            {
                return;
            }
            OnCaretMoved();
        }

        private void OnCaretMoved()
        {
            if (CaretMoved != null)
            {
                CaretMoved(this, EventArgs.Empty);
            }
        }

        private void textBox_Scrolled(object sender, EventArgs e)
        {
            InvalidateMargins();
        }

        private void textBox_MouseWheel(object sender, MouseEventArgs e)
        {
            InvalidateMargins();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            textBox.Focus();
        }

        /// <summary>
        /// Enter发生在文本框得到焦点时（RaiseEnter），不随容器的激活：编辑器在非顶层窗体（文档页和停靠窗口中的窗体）里，
        /// Mono在那里点击时不发生Enter，首次显示窗体时却在没有焦点时发生
        /// </summary>
        protected override void OnEnter(EventArgs e)
        {
        }

        private void RaiseEnter()
        {
            base.OnEnter(EventArgs.Empty);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateLineNumberWidth();
            InvalidateMargins();
        }
        #endregion

        #region 左边栏绘制
        private void InvalidateMargins()
        {
            iconBar.Invalidate();
            lineNumberBar.Invalidate();
        }

        private void UpdateLineNumberWidth()
        {
            int digits = Math.Max(3, LineCount.ToString().Length);
            int width = TextRenderer.MeasureText(new string('8', digits), Font).Width + 8;
            if (lineNumberBar.Width != width)
            {
                lineNumberBar.Width = width;
            }
        }

        /// <summary>
        /// 第一可见行（从1开始）、它的顶端位置和行高
        /// </summary>
        private void GetVisibleLines(out int firstLine, out int firstY, out int lineHeight)
        {
            int index = textBox.GetCharIndexFromPosition(new Point(1, 1));
            firstLine = GetLineOfOffset(index);
            int start = GetLineStart(firstLine);
            firstY = textBox.GetPositionFromCharIndex(start).Y;
            lineHeight = Font.Height;
            int next = curText.IndexOf('\n', start);
            if (next >= 0 && next + 1 < curText.Length)
            {
                int h = textBox.GetPositionFromCharIndex(next + 1).Y - firstY;
                if (h > 0)
                {
                    lineHeight = h;
                }
            }
        }

        /// <summary>
        /// 点击位置所在的行，没有行时返回0
        /// </summary>
        private int GetLineAtY(int y)
        {
            int firstLine, firstY, lineHeight;
            GetVisibleLines(out firstLine, out firstY, out lineHeight);
            if (y < firstY)
            {
                return 0;
            }
            int line = firstLine + (y - firstY) / lineHeight;
            return line <= LineCount ? line : 0;
        }

        /// <summary>
        /// PC行和断点行在左边栏里的底色
        /// </summary>
        private Color GetMarkBackColor(int line)
        {
            if (HasLineMark(line, LineMark.PC))
            {
                return Color.FromArgb(255, 255, 150);
            }
            if (HasLineMark(line, LineMark.Breakpoint))
            {
                return Color.FromArgb(255, 200, 200);
            }
            return Color.Empty;
        }

        private void lineNumberBar_Paint(object sender, PaintEventArgs e)
        {
            int firstLine, firstY, lineHeight;
            GetVisibleLines(out firstLine, out firstY, out lineHeight);
            int count = LineCount;
            int width = lineNumberBar.Width;
            for (int line = firstLine, y = firstY; line <= count && y < lineNumberBar.Height; line++, y += lineHeight)
            {
                Color back = GetMarkBackColor(line);
                if (!back.IsEmpty)
                {
                    using (SolidBrush b = new SolidBrush(back))
                    {
                        e.Graphics.FillRectangle(b, 0, y, width, lineHeight);
                    }
                }
                TextRenderer.DrawText(e.Graphics, line.ToString(), Font, new Rectangle(0, y, width - 4, lineHeight),
                    Color.Gray, TextFormatFlags.Right | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
            }
            e.Graphics.DrawLine(Pens.Silver, width - 1, 0, width - 1, lineNumberBar.Height);
        }

        private void iconBar_Paint(object sender, PaintEventArgs e)
        {
            int firstLine, firstY, lineHeight;
            GetVisibleLines(out firstLine, out firstY, out lineHeight);
            int count = LineCount;
            Graphics g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            for (int line = firstLine, y = firstY; line <= count && y < iconBar.Height; line++, y += lineHeight)
            {
                Color back = GetMarkBackColor(line);
                if (!back.IsEmpty)
                {
                    using (SolidBrush b = new SolidBrush(back))
                    {
                        g.FillRectangle(b, 0, y, iconBar.Width, lineHeight);
                    }
                }
                int size = Math.Min(ICON_BAR_WIDTH - 4, lineHeight - 2);
                Rectangle r = new Rectangle((ICON_BAR_WIDTH - size) / 2, y + (lineHeight - size) / 2, size, size);
                if (HasLineMark(line, LineMark.Breakpoint))
                {
                    g.FillEllipse(Brushes.Red, r);
                    g.DrawEllipse(Pens.DarkRed, r);
                }
                if (HasLineMark(line, LineMark.Error))
                {
                    using (Pen p = new Pen(Color.Red, 3))
                    {
                        g.DrawLine(p, r.Left + 2, r.Top + 2, r.Right - 2, r.Bottom - 2);
                        g.DrawLine(p, r.Right - 2, r.Top + 2, r.Left + 2, r.Bottom - 2);
                    }
                }
                if (HasLineMark(line, LineMark.Warning))
                {
                    Point[] tri = { new Point(r.Left + r.Width / 2, r.Top), new Point(r.Right, r.Bottom), new Point(r.Left, r.Bottom) };
                    g.FillPolygon(Brushes.Orange, tri);
                    g.DrawPolygon(Pens.SaddleBrown, tri);
                }
                if (HasLineMark(line, LineMark.PC))
                {
                    int mid = r.Top + r.Height / 2;
                    Point[] arrow = {
                        new Point(r.Left, mid - r.Height / 5), new Point(r.Left + r.Width / 2, mid - r.Height / 5),
                        new Point(r.Left + r.Width / 2, r.Top), new Point(r.Right, mid),
                        new Point(r.Left + r.Width / 2, r.Bottom), new Point(r.Left + r.Width / 2, mid + r.Height / 5),
                        new Point(r.Left, mid + r.Height / 5) };
                    g.FillPolygon(Brushes.Yellow, arrow);
                    g.DrawPolygon(Pens.Black, arrow);
                }
            }
        }

        private void iconBar_MouseDown(object sender, MouseEventArgs e)
        {
            int line = GetLineAtY(e.Y);
            if (line > 0 && IconBarClick != null)
            {
                IconBarClick(this, line);
            }
        }
        #endregion
    }
}
