/*
 * Lists the functions and global variables of the current project's .c files by scanning each file
 * line by line with regular expressions rather than parsing C. Comments and string contents are
 * first blanked with newlines kept, so line numbers survive, and a running brace depth limits
 * matching to file scope. The tree is rebuilt when the form becomes visible and, once subscribed,
 * on project manager events while visible. Each symbol node stores its file and 1-based line,
 * which a double-click uses to open the document and jump there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// 类视图：当前项目各个.c文件中的函数和全局变量（按行做简单的正则扫描）
    /// </summary>
    public class FormClassView : Form
    {
        #region 成员
        private TreeView treeViewClass;
        /// <summary>
        /// 是否已经订阅了项目管理事件（构造时主窗口还不存在）
        /// </summary>
        private bool _subscribed = false;

        /// <summary>
        /// 函数定义：类型 名称(参数)，后面不是分号
        /// </summary>
        private static readonly Regex FuncRegex = new Regex(
            @"^\s*((?:[A-Za-z_]\w*[\s\*]+)+?)\**\s*([A-Za-z_]\w*)\s*\(([^;{}()]*)\)\s*(\{.*)?$");
        /// <summary>
        /// 变量定义：类型 名称[数组], 名称...;（初值已去掉）
        /// </summary>
        private static readonly Regex VarRegex = new Regex(
            @"^\s*((?:[A-Za-z_]\w*[\s\*]+)+?)(\**\s*[A-Za-z_]\w*\s*(?:\[[^\]]*\]\s*)*(?:,\s*\**\s*[A-Za-z_]\w*\s*(?:\[[^\]]*\]\s*)*)*);\s*$");
        /// <summary>
        /// Strips initialisers: a braced one, or everything after = up to the next comma or
        /// semicolon; "int a = 3, b[2] = {1,2};" becomes "int a , b[2] ;".
        /// </summary>
        private static readonly Regex InitRegex = new Regex(@"=\s*\{[^}]*\}|=[^,;]*");
        /// <summary>
        /// Words that the patterns could mistake for a type or a name; matches that hit them are
        /// discarded.
        /// </summary>
        private static readonly HashSet<string> Keywords = new HashSet<string>() {
            "if", "while", "for", "switch", "return", "else", "do", "case", "goto", "sizeof", "typedef", "extern" };

        /// <summary>
        /// 一个符号所在的位置
        /// </summary>
        private class SymbolLocation
        {
            public string FilePath;
            public int Line;
        }
        #endregion

        #region 构造函数
        public FormClassView()
        {
            InitializeComponent();
            this.Text = "类";
        }

        private void InitializeComponent()
        {
            this.treeViewClass = new TreeView();
            this.SuspendLayout();

            this.treeViewClass.Dock = DockStyle.Fill;
            this.treeViewClass.HideSelection = false;
            this.treeViewClass.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(treeViewClass_NodeMouseDoubleClick);

            this.ClientSize = new Size(300, 400);
            this.Controls.Add(this.treeViewClass);
            this.ShowInTaskbar = false;
            this.VisibleChanged += new EventHandler(FormClassView_VisibleChanged);
            this.ResumeLayout(false);
        }
        #endregion

        #region 刷新
        /// <summary>
        /// 重新扫描当前项目的.c文件
        /// </summary>
        private void RefreshView()
        {
            FormMain mainForm = Program.mainForm;
            if (mainForm == null || mainForm.PrjManager == null)
            {
                return;
            }
            // The handler is attached only once, on the first refresh that finds a project
            // manager; before that, project events go unobserved.
            if (!_subscribed)
            {
                mainForm.PrjManager.OnProjectManagerEvent += new EventHandler<IDEFileActionEventArgs>(PrjManager_OnProjectManagerEvent);
                _subscribed = true;
            }

            // Repainting is suspended while the whole tree is cleared and rebuilt from scratch.
            treeViewClass.BeginUpdate();
            treeViewClass.Nodes.Clear();
            Project prj = mainForm.PrjManager.CurProject;
            if (prj != null)
            {
                TreeNode prjNode = new TreeNode(Path.GetFileNameWithoutExtension(prj.ProjectPath));
                List<IDEDocument> files = prj.GetFiles(".c", null, null);
                for (int i = 0; i < files.Count; i++)
                {
                    // A file that cannot be read returns null and is left out instead of being
                    // shown empty.
                    TreeNode fileNode = ScanFile(files[i].Path);
                    if (fileNode != null)
                    {
                        prjNode.Nodes.Add(fileNode);
                    }
                }
                treeViewClass.Nodes.Add(prjNode);
                prjNode.ExpandAll();
            }
            treeViewClass.EndUpdate();
        }

        /// <summary>
        /// 扫描一个文件，返回文件节点（下挂函数和全局变量），文件读不到时返回null
        /// </summary>
        private TreeNode ScanFile(string path)
        {
            string text;
            try
            {
                // A read failure is logged and only this file is skipped; the rest of the refresh
                // carries on.
                text = File.ReadAllText(path);
            }
            catch (Exception ex)
            {
                IDEGlobal.DebugOutput(string.Format("ClassView: {0} {1}", path, ex.Message));
                return null;
            }

            // Blanking keeps every line at its original index, so i + 1 is the 1-based line; CRLF
            // is reduced to LF so that lines do not keep a trailing carriage return.
            string[] lines = RemoveComments(text).Replace("\r\n", "\n").Split('\n');
            // The node shows the part after the last slash or backslash; with neither,
            // LastIndexOfAny gives -1 and the whole path is used.
            TreeNode fileNode = new TreeNode(path.Substring(path.LastIndexOfAny(new char[] { '\\', '/' }) + 1));
            fileNode.ToolTipText = path;
            List<TreeNode> funcNodes = new List<TreeNode>();
            List<TreeNode> varNodes = new List<TreeNode>();

            // Brace depth is carried across lines; only lines that start at depth 0 are
            // candidates, so locals inside function bodies are ignored.
            int depth = 0;
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                // Preprocessor lines are excluded so that macros with parentheses are not taken as
                // functions.
                if (depth == 0 && !line.TrimStart().StartsWith("#"))
                {
                    Match m = FuncRegex.Match(line);
                    // The keyword check rejects lines like "else if (x)", which the pattern would
                    // read as type else and name if.
                    if (m.Success && !Keywords.Contains(m.Groups[2].Value) && IsDefinition(lines, i, m))
                    {
                        TreeNode n = new TreeNode(string.Format("{0}({1})", m.Groups[2].Value, m.Groups[3].Value.Trim()));
                        n.Tag = new SymbolLocation() { FilePath = path, Line = i + 1 };
                        funcNodes.Add(n);
                    }
                    else if (line.IndexOf('(') < 0)
                    {
                        // Lines with a parenthesis that are not definitions, such as prototypes or
                        // calls, are never treated as variables; initialisers are removed first so
                        // the declaration pattern sees only names.
                        AddVariables(InitRegex.Replace(line, ""), path, i + 1, varNodes);
                    }
                }
                // Depth is updated after matching, so a line that opens a function body is still
                // matched at depth 0 and the lines after it are not; a stray } never drives the
                // depth below zero.
                for (int k = 0; k < line.Length; k++)
                {
                    if (line[k] == '{')
                    {
                        depth++;
                    }
                    else if (line[k] == '}' && depth > 0)
                    {
                        depth--;
                    }
                }
            }

            // Functions come before variables, each group in source order.
            fileNode.Nodes.AddRange(funcNodes.ToArray());
            fileNode.Nodes.AddRange(varNodes.ToArray());
            return fileNode;
        }

        /// <summary>
        /// 函数头后面（同一行或下一非空行）是{才是定义
        /// </summary>
        private static bool IsDefinition(string[] lines, int index, Match m)
        {
            // Group 4 holds a { that sits on the same line as the header.
            if (m.Groups[4].Success)
            {
                return true;
            }
            // Otherwise the first non-blank line that follows decides, which covers a brace on its
            // own line; reaching end of file means no definition.
            for (int j = index + 1; j < lines.Length; j++)
            {
                string next = lines[j].Trim();
                if (next.Length > 0)
                {
                    return next.StartsWith("{");
                }
            }
            return false;
        }

        private static void AddVariables(string statement, string path, int line, List<TreeNode> varNodes)
        {
            // The statement must be a whole one-line declaration ending in a semicolon, with
            // initialisers already removed.
            Match m = VarRegex.Match(statement);
            if (!m.Success)
            {
                return;
            }
            string type = m.Groups[1].Value.Trim();
            // The first word of the type is checked, so "return x;" and "extern int n;" are
            // dropped, and a type that is only struct, union or enum marks a tag line such as
            // "struct s;".
            string firstWord = type.Split(' ', '\t', '*')[0];
            if (Keywords.Contains(firstWord) || type == "struct" || type == "union" || type == "enum")
            {
                return;
            }
            // Each comma-separated declarator gets its own node under the shared type: "unsigned
            // char a, *p[4];" yields "unsigned char a" and "unsigned char *p[4]".
            string[] names = m.Groups[2].Value.Split(',');
            for (int i = 0; i < names.Length; i++)
            {
                string name = names[i].Trim();
                TreeNode n = new TreeNode(string.Format("{0} {1}", type, name));
                n.Tag = new SymbolLocation() { FilePath = path, Line = line };
                varNodes.Add(n);
            }
        }

        /// <summary>
        /// 把注释和字符串内容换成空格（保留换行，行号不变）
        /// </summary>
        private static string RemoveComments(string text)
        {
            // The output always has the same length as the input, with every newline in place, so
            // line positions stay valid.
            StringBuilder sb = new StringBuilder(text.Length);
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (c == '/' && i + 1 < text.Length && text[i + 1] == '/')
                {
                    while (i < text.Length && text[i] != '\n')
                    {
                        sb.Append(' ');
                        i++;
                    }
                }
                else if (c == '/' && i + 1 < text.Length && text[i + 1] == '*')
                {
                    // Each character of a block comment becomes a space except newlines; an
                    // unterminated comment blanks the rest of the text.
                    sb.Append("  ");
                    i += 2;
                    while (i < text.Length && !(text[i] == '*' && i + 1 < text.Length && text[i + 1] == '/'))
                    {
                        sb.Append(text[i] == '\n' ? '\n' : ' ');
                        i++;
                    }
                    if (i < text.Length)
                    {
                        sb.Append("  ");
                        i += 2;
                    }
                }
                else if (c == '"' || c == '\'')
                {
                    // Quotes are kept but their contents are blanked, so a // or { inside a string
                    // or character literal neither starts a comment nor changes the brace depth; a
                    // literal left open stops at the end of its line.
                    sb.Append(c);
                    i++;
                    while (i < text.Length && text[i] != c && text[i] != '\n')
                    {
                        // A backslash blanks itself and the character after it together, so an
                        // escaped quote does not close the literal.
                        if (text[i] == '\\' && i + 1 < text.Length)
                        {
                            sb.Append(' ');
                            i++;
                        }
                        sb.Append(' ');
                        i++;
                    }
                    if (i < text.Length && text[i] == c)
                    {
                        sb.Append(c);
                        i++;
                    }
                }
                else
                {
                    sb.Append(c);
                    i++;
                }
            }
            return sb.ToString();
        }
        #endregion

        #region 事件处理
        private void FormClassView_VisibleChanged(object sender, EventArgs e)
        {
            // Refreshes only on becoming visible; hiding the form does nothing.
            if (Visible)
            {
                RefreshView();
            }
        }

        private void PrjManager_OnProjectManagerEvent(object sender, IDEFileActionEventArgs e)
        {
            // Events that arrive while the form is hidden are ignored; the next time it becomes
            // visible, the tree is rebuilt instead.
            if (Visible)
            {
                RefreshView();
            }
        }

        /// <summary>
        /// 双击函数或变量跳到它所在的行
        /// </summary>
        private void treeViewClass_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Only symbol nodes carry a SymbolLocation; project and file nodes have no Tag and are
            // ignored.
            SymbolLocation loc = e.Node.Tag as SymbolLocation;
            if (loc == null || Program.mainForm == null)
            {
                return;
            }
            try
            {
                // If ShowDocument returns a document for the file, it jumps to the stored 1-based
                // line at column 0.
                FormDocument doc = Program.mainForm.DocFormManager.ShowDocument(loc.FilePath);
                if (doc != null)
                {
                    doc.JumpTo(loc.Line, 0);
                }
            }
            catch (Exception ex)
            {
                // A failure is logged with its stack trace and also shown to the user.
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion
    }
}
