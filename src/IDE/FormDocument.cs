/*
 * Holds one source file in an EditorControl and keeps it in step with the disk. ReadFile records
 * the detected encoding, byte-order mark, line ending and write time, and Save writes the text
 * back with the same settings, so loading, editing and saving keeps the file's format. Reload
 * compares write times to pick up changes made outside. The loading flag stops text set by code
 * from marking the document changed, and NeedSave drives the title. Jumps feed a back/forward
 * history kept in FormManager.RollBackList, and find and replace work on the whole text through
 * literal regular expressions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ZGuiDoc;

namespace IDE
{
    /// <summary>
    /// 文档窗口：一个文件一个编辑页
    /// </summary>
    public class FormDocument : Form
    {
        #region 成员
        private EditorControl editor;
        private bool needSave = false;
        private bool loading = false;                   //加载文件时的文本改变不算修改
        private bool reloadAsking = false;              //正在询问是否重新加载
        private string untitledName = "";               //新文档的标题
        /// <summary>
        /// A new document is saved as UTF-8 without a byte-order mark until ReadFile replaces this.
        /// </summary>
        private Encoding fileEncoding = new UTF8Encoding(false);   //读文件时的编码，保存时照用
        private bool fileHasBom = false;
        /// <summary>
        /// ReadFile changes this only when the file contains a line break, so a single-line file
        /// keeps the platform default.
        /// </summary>
        private string newLine = Environment.NewLine;  //文件的换行符
        /// <summary>
        /// Compared with the disk time in Reload; Save refreshes it so the document's own write is
        /// not taken as an outside change.
        /// </summary>
        private DateTime lastWriteTime;                 //最后一次读写文件的时间

        // 最后一个有文件的文档的光标位置，跳转时作为返回点
        private static string lastCaretPath = null;
        private static int lastCaretLine = 0;
        private static int lastCaretColumn = 0;

        public EditorControl Editor
        {
            get { return editor; }
        }

        /// <summary>
        /// 文件路径，新建未保存的文档为""
        /// </summary>
        public string FilePath { get; private set; }

        public DocumentFormManager FormManager { get; set; }

        public bool NeedSave
        {
            get { return needSave; }
            set
            {
                // Every assignment, even of the same value, refreshes the title so the '*' suffix
                // follows the flag.
                needSave = value;
                UpdateTitle();
            }
        }

        /// <summary>
        /// 设了断点的行
        /// </summary>
        public List<int> BreakpointLines
        {
            get { return editor.GetMarkedLines(LineMark.Breakpoint); }
        }
        #endregion

        #region 构造函数
        public FormDocument()
        {
            FilePath = "";
            editor = new EditorControl();
            editor.Dock = DockStyle.Fill;
            editor.TextChanged += new EventHandler(editor_TextChanged);
            editor.CaretMoved += new EventHandler(editor_CaretMoved);
            editor.IconBarClick += new EventHandler<int>(editor_IconBarClick);
            editor.Enter += new EventHandler(editor_Enter);
            Controls.Add(editor);

            FormClosing += new FormClosingEventHandler(FormDocument_FormClosing);
            FormClosed += new FormClosedEventHandler(FormDocument_FormClosed);
        }
        #endregion

        #region 文件
        /// <summary>
        /// 新建文档（标题由DocumentFormManager事先设好）
        /// </summary>
        public void OnNewDocument()
        {
            FilePath = "";
            // The title set by DocumentFormManager is captured before NeedSave = false calls
            // UpdateTitle, which uses untitledName while FilePath is empty.
            untitledName = Text;
            loading = true;
            editor.Text = "";
            loading = false;
            NeedSave = false;
            FormManager.MainWindow.AddDocumentForm(this);
        }

        /// <summary>
        /// 读入文件并显示在文档区
        /// </summary>
        public void LoadAndShowFile(string path)
        {
            // FilePath is assigned only after ReadFile succeeds, so a read failure leaves the
            // document's path unchanged.
            ReadFile(path);
            FilePath = path;
            NeedSave = false;
            FormManager.MainWindow.AddDocumentForm(this);
        }

        /// <summary>
        /// 按检测到的编码读文件
        /// </summary>
        private void ReadFile(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            Encoding encoding = FileEncodingAnalyzer.GetEncoding(path);
            byte[] bom = encoding.GetPreamble();
            // The preamble is matched against the actual bytes, because Encoding.UTF8 is also
            // returned for UTF-8 files without a mark, and there the comparison fails and gives
            // hasBom false; an encoding with an empty preamble never counts as having one.
            bool hasBom = bom.Length > 0 && data.Length >= bom.Length;
            for (int i = 0; hasBom && i < bom.Length; i++)
            {
                hasBom = data[i] == bom[i];
            }
            int skip = hasBom ? bom.Length : 0;
            string text = encoding.GetString(data, skip, data.Length - skip);

            fileEncoding = encoding;
            fileHasBom = hasBom;
            // CRLF is tested first because every CRLF pair also contains a bare LF.
            if (text.Contains("\r\n"))
            {
                newLine = "\r\n";
            }
            else if (text.Contains("\n"))
            {
                newLine = "\n";
            }
            lastWriteTime = File.GetLastWriteTime(path);

            // Wrapping the assignment in loading keeps editor_TextChanged from setting NeedSave
            // and editor_CaretMoved from recording this position.
            loading = true;
            editor.Text = text;
            loading = false;
        }

        /// <summary>
        /// 保存文档；新文档先选择文件名
        /// </summary>
        public void SaveDocument()
        {
            Save();
        }

        private bool Save()
        {
            if (FilePath == "")
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = @"Files(*.h;*.inc;*.ash;*.c;*.asm)|*.h;*.inc;*.ash;*.c;*.asm|All Files(*.*)|*.*";
                dlg.FileName = untitledName;
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                FilePath = dlg.FileName;
            }
            string text = editor.Text;
            // Each \n in the editor text is written as the file's own line ending, so with CRLF
            // the text a\nb is saved as a\r\nb.
            if (newLine != "\n")
            {
                text = text.Replace("\n", newLine);
            }
            Encoding encoding = fileEncoding;
            // 纯ASCII文件里输入了中文等字符时改存为UTF-8
            if (encoding == Encoding.ASCII && Encoding.UTF8.GetByteCount(text) != text.Length)
            {
                encoding = new UTF8Encoding(false);
            }
            byte[] body = encoding.GetBytes(text);
            // A byte-order mark is written back only if the loaded file had one, so new documents
            // are saved without it.
            byte[] bom = fileHasBom ? encoding.GetPreamble() : new byte[0];
            byte[] data = new byte[bom.Length + body.Length];
            bom.CopyTo(data, 0);
            body.CopyTo(data, bom.Length);
            File.WriteAllBytes(FilePath, data);

            lastWriteTime = File.GetLastWriteTime(FilePath);
            NeedSave = false;
            return true;
        }

        /// <summary>
        /// 文件在外部被修改过：没有修改的文档直接重新加载，有修改的先询问
        /// </summary>
        public void Reload()
        {
            // Untitled or deleted files are skipped, and reloadAsking stops a second prompt while
            // the first message box is still open.
            if (FilePath == "" || reloadAsking || !File.Exists(FilePath))
            {
                return;
            }
            DateTime writeTime = File.GetLastWriteTime(FilePath);
            if (writeTime == lastWriteTime)
            {
                return;
            }
            // Recorded before asking, so answering No keeps the edited text and the same outside
            // change is not offered again.
            lastWriteTime = writeTime;
            if (NeedSave)
            {
                reloadAsking = true;
                DialogResult result = MessageBox.Show(string.Format("文件 {0} 已在外部被修改，是否重新加载？\r\n重新加载将丢失未保存的修改。", FilePath),
                    @"重新加载", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                reloadAsking = false;
                if (result != DialogResult.Yes)
                {
                    return;
                }
            }
            // The caret line and column are read before ReadFile replaces the text and are
            // restored afterwards.
            int line = editor.CaretLine;
            int col = editor.CaretColumn;
            ReadFile(FilePath);
            NeedSave = false;
            editor.GotoLine(line, col);
        }

        private void UpdateTitle()
        {
            // Unsaved changes add '*', and the hosting TabPage, when there is one, gets the same
            // text.
            string title = (FilePath != "") ? Path.GetFileName(FilePath) : untitledName;
            if (needSave)
            {
                title += "*";
            }
            Text = title;
            // 文档区的页标题跟着变
            TabPage page = Parent as TabPage;
            if (page != null)
            {
                page.Text = title;
            }
        }

        /// <summary>
        /// 选中自己的页
        /// </summary>
        public new void BringToFront()
        {
            // Declared with new, so it runs only through a FormDocument reference; a Control-typed
            // reference still calls the base BringToFront.
            FormManager.MainWindow.AddDocumentForm(this);
        }
        #endregion

        #region 编辑
        public void DoUndo()
        {
            editor.Undo();
        }

        public void DoRedo()
        {
            editor.Redo();
        }

        public void DoCut()
        {
            editor.DoCut();
        }

        public void DoCopy()
        {
            editor.DoCopy();
        }

        public void DoPaste()
        {
            editor.DoPaste();
        }

        public void DoDelete()
        {
            editor.DoDelete();
        }

        public void DoSelectAll()
        {
            editor.DoSelectAll();
        }

        /// <summary>
        /// 注释选中的行
        /// </summary>
        public void Comments()
        {
            string prefix = GetCommentPrefix();
            ChangeSelectedLines(delegate (string line)
            {
                // The prefix goes at column 0 of every selected line, blank ones included, without
                // looking at the existing text.
                return prefix + line;
            });
        }

        /// <summary>
        /// 取消选中行的注释
        /// </summary>
        public void UnComments()
        {
            string prefix = GetCommentPrefix();
            ChangeSelectedLines(delegate (string line)
            {
                // The prefix is removed only right after leading spaces or tabs, so "    //x"
                // becomes "    x" and lines that do not start with it are returned unchanged.
                int indent = line.Length - line.TrimStart(' ', '\t').Length;
                if (string.CompareOrdinal(line, indent, prefix, 0, prefix.Length) == 0)
                {
                    return line.Remove(indent, prefix.Length);
                }
                return line;
            });
        }

        /// <summary>
        /// C文件用"//"，汇编文件用";"
        /// </summary>
        private string GetCommentPrefix()
        {
            // Only .asm and .inc use ';'; .ash, .h, .c and an untitled document (empty extension)
            // fall through to "//".
            string ext = Path.GetExtension(FilePath).ToLower();
            if (ext == ".asm" || ext == ".inc")
            {
                return ";";
            }
            return "//";
        }

        /// <summary>
        /// 逐行修改选中的各行（一次撤销），改完后选中这些行
        /// </summary>
        private void ChangeSelectedLines(Func<string, string> change)
        {
            string text = editor.Text;
            int selStart = editor.SelectionStart;
            int selEnd = selStart + editor.SelectionLength;
            // 选区结束在行首时不含那一行
            if (editor.SelectionLength > 0 && selEnd > 0 && text[selEnd - 1] == '\n')
            {
                selEnd--;
            }
            int start = text.LastIndexOf('\n', Math.Max(0, selStart - 1)) + 1;
            // At selStart 0, LastIndexOf would still find a newline at index 0 and start after it,
            // so the block start is forced to 0.
            if (selStart == 0)
            {
                start = 0;
            }
            int end = text.IndexOf('\n', selEnd);
            if (end < 0)
            {
                end = text.Length;
            }
            string[] lines = text.Substring(start, end - start).Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = change(lines[i]);
            }
            string block = string.Join("\n", lines);
            // Returning when nothing changed avoids an empty undo step and marking the document as
            // modified.
            if (block == text.Substring(start, end - start))
            {
                return;
            }
            // The rewritten block stays selected afterwards, so running Comments or UnComments
            // again covers the same lines.
            editor.Select(start, end - start);
            editor.SelectedText = block;
            editor.Select(start, block.Length);
        }

        /// <summary>
        /// 跳到指定的行列（行从1开始），并记下前进/后退点
        /// </summary>
        public void JumpTo(int line, int col)
        {
            // 前进/后退时跳到的就是当前点，不再记录
            EditRollback cur = EditRollback.CurRollbackPoint;
            // A back or forward move lands on CurRollbackPoint itself; matching its file
            // (case-insensitively), line and column recognises that case, so the history is not
            // rewritten.
            bool replay = cur != null && cur.Line == line && cur.Column == col
                && string.Equals(cur.FilePath, FilePath, StringComparison.OrdinalIgnoreCase);
            if (!replay && FilePath != "")
            {
                // The caret position from before the jump is stored first, then the target, both
                // before GotoLine moves the caret.
                if (lastCaretPath != null)
                {
                    AddRollbackPoint(lastCaretPath, lastCaretLine, lastCaretColumn);
                }
                AddRollbackPoint(FilePath, line, col);
            }
            editor.GotoLine(line, col);
            editor.Focus();
        }

        /// <summary>
        /// 记录一个返回点：当前点之后的记录丢弃，同一行只记一次
        /// </summary>
        private void AddRollbackPoint(string path, int line, int col)
        {
            List<EditRollback> list = FormManager.RollBackList;
            int cur = list.IndexOf(EditRollback.CurRollbackPoint);
            if (cur >= 0)
            {
                // Entries after the current point are dropped, as in browser history: [A, B, C]
                // with current B and a new point D becomes [A, B, D]. When the current point is
                // not in the list, nothing is dropped.
                list.RemoveRange(cur + 1, list.Count - cur - 1);
            }
            EditRollback last = (list.Count > 0) ? list[list.Count - 1] : null;
            // A point on the same file and line as the last entry only updates that entry's
            // column, so repeated jumps within one line leave a single entry.
            if (last != null && last.Line == line && string.Equals(last.FilePath, path, StringComparison.OrdinalIgnoreCase))
            {
                last.Column = col;
                EditRollback.CurRollbackPoint = last;
                return;
            }
            EditRollback point = new EditRollback(line, col, path);
            list.Add(point);
            EditRollback.CurRollbackPoint = point;
        }
        #endregion

        #region 查找替换
        private static Regex CreateRegex(SearchParam p)
        {
            if (p == null || string.IsNullOrEmpty(p.FindWhatString))
            {
                return null;
            }
            // Escaping makes the search literal, and MatchWholeWord wraps it in \b word
            // boundaries; null or empty search text gives null, which callers treat as nothing
            // found.
            string pattern = Regex.Escape(p.FindWhatString);
            if (p.MatchWholeWord)
            {
                pattern = string.Format(@"\b{0}\b", pattern);
            }
            return new Regex(pattern, p.MatchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 从选中部分往下（或往上）找下一个，到头后从另一头接着找；找到的选中
        /// </summary>
        public bool FindNext(SearchParam p)
        {
            Regex regex = CreateRegex(p);
            if (regex == null)
            {
                return false;
            }
            string text = editor.Text;
            Match found = null;
            if (p.SearchUp)
            {
                Match last = null;
                // Searching up walks every match and keeps the last one that starts before the
                // selection; if there is none, it wraps to the last match in the text.
                for (Match m = regex.Match(text); m.Success; m = m.NextMatch())
                {
                    if (m.Index < editor.SelectionStart)
                    {
                        found = m;
                    }
                    last = m;
                }
                // 到头后从末尾接着找
                if (found == null)
                {
                    found = last;
                }
            }
            else
            {
                // Searching down starts at the selection end so the current match is not found
                // again, then wraps to the first match.
                found = regex.Match(text, editor.SelectionStart + editor.SelectionLength);
                if (!found.Success)
                {
                    found = regex.Match(text);
                }
            }
            if (found == null || !found.Success)
            {
                return false;
            }
            editor.Select(found.Index, found.Length);
            return true;
        }

        /// <summary>
        /// 选中的正是要找的文字时替换它，然后找下一个
        /// </summary>
        public bool ReplaceNext(SearchParam p)
        {
            Regex regex = CreateRegex(p);
            if (regex == null)
            {
                return false;
            }
            bool replaced = false;
            int start = editor.SelectionStart;
            if (editor.SelectionLength > 0)
            {
                Match m = regex.Match(editor.Text, start);
                // Replacement happens only when the selection is exactly one match at its start,
                // so a selection that is not a match is never overwritten.
                if (m.Success && m.Index == start && m.Length == editor.SelectionLength)
                {
                    string replace = p.ReplaceString ?? "";
                    editor.SelectedText = replace;
                    // Leaving the replacement selected makes FindNext continue after it, so a
                    // replacement that contains the search text is not matched again when
                    // searching down.
                    editor.Select(start, replace.Length);
                    replaced = true;
                }
            }
            // FindNext always runs first, so the result is true when something was replaced even
            // if no further match exists.
            return FindNext(p) || replaced;
        }

        /// <summary>
        /// 全部替换（一次撤销），返回替换的个数
        /// </summary>
        public int ReplaceAll(SearchParam p)
        {
            Regex regex = CreateRegex(p);
            if (regex == null)
            {
                return 0;
            }
            string text = editor.Text;
            string replace = p.ReplaceString ?? "";
            int count = 0;
            // The evaluator returns the replacement literally, so '$' sequences in ReplaceString
            // are not treated as group references.
            string result = regex.Replace(text, delegate (Match m)
            {
                count++;
                return replace;
            });
            if (count > 0)
            {
                // All the text is swapped in one selection replace; the caret line and column are
                // restored, though replacements of a different length can shift the content under
                // them.
                int line = editor.CaretLine;
                int col = editor.CaretColumn;
                editor.Select(0, text.Length);
                editor.SelectedText = result;
                editor.GotoLine(line, col);
            }
            return count;
        }
        #endregion

        #region 断点和标记
        public void ToggleBreakpoint(int line)
        {
            if (editor.HasLineMark(line, LineMark.Breakpoint))
            {
                editor.ClearLineMark(line, LineMark.Breakpoint);
            }
            else
            {
                editor.SetLineMark(line, LineMark.Breakpoint);
            }
        }

        public void ClearBreakpoints()
        {
            editor.ClearLineMarks(LineMark.Breakpoint);
        }

        /// <summary>
        /// 标出PC所在行，0清除
        /// </summary>
        public void SetPCLine(int line)
        {
            // Any previous PC mark is cleared first, so at most one line carries it; 0 or a
            // negative line only clears.
            editor.ClearLineMarks(LineMark.PC);
            if (line > 0)
            {
                editor.SetLineMark(line, LineMark.PC);
            }
        }

        public void MarkError(int line)
        {
            editor.SetLineMark(line, LineMark.Error);
        }

        public void MarkWarning(int line)
        {
            editor.SetLineMark(line, LineMark.Warning);
        }

        public void ClearErrorMarks()
        {
            editor.ClearLineMarks(LineMark.Error);
        }

        public void ClearWarningMarks()
        {
            editor.ClearLineMarks(LineMark.Warning);
        }
        #endregion

        #region 事件
        private void editor_TextChanged(object sender, EventArgs e)
        {
            // Only the first real edit sets the flag; later edits skip the setter and its title
            // refresh.
            if (!loading && !NeedSave)
            {
                NeedSave = true;
            }
        }

        private void editor_CaretMoved(object sender, EventArgs e)
        {
            // Untitled documents never become the return point, since a history entry needs a file
            // path.
            if (!loading && FilePath != "")
            {
                lastCaretPath = FilePath;
                lastCaretLine = editor.CaretLine;
                lastCaretColumn = editor.CaretColumn;
            }
        }

        /// <summary>
        /// 点击图标栏设置/取消断点，调试中马上下载断点
        /// </summary>
        private void editor_IconBarClick(object sender, int line)
        {
            try
            {
                ToggleBreakpoint(line);
                FormMain main = FormManager.MainWindow;
                // Outside a session the mark changes only in the editor; download errors are shown
                // and logged instead of being passed on to the editor.
                if (main.Debuger != null && main.Debuger.Debugging)
                {
                    main.DoDownloadBreakpoints();
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void editor_Enter(object sender, EventArgs e)
        {
            // 回到源文件编辑，不再是反汇编调试
            Program.IsDisassemblyDebuger = false;
        }

        /// <summary>
        /// 关闭前询问是否保存
        /// </summary>
        private void FormDocument_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!NeedSave)
            {
                return;
            }
            try
            {
                DialogResult result = MessageBox.Show(string.Format("文件 {0} 已修改，是否保存？", (FilePath != "") ? FilePath : untitledName),
                    @"保存", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                // Cancel keeps the window open; Yes keeps it open only if the save dialog is
                // cancelled; No closes the window and discards the edits.
                if (result == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
                else if (result == DialogResult.Yes)
                {
                    e.Cancel = !Save();
                }
            }
            catch (Exception ex)
            {
                // Any exception while saving also keeps the window open, so the edits are not
                // lost.
                e.Cancel = true;
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void FormDocument_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Runs only when closing was not cancelled, and removes the form from its manager.
            FormManager.RemoveDocumentForm(this);
        }
        #endregion
    }
}
