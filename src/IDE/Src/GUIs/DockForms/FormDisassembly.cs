/*
 * Shows the downloaded program's disassembly in a read-only editor where line n holds address n-1.
 * That mapping runs both ways: a PC value becomes line pc+1, and breakpoint lines set in the icon
 * bar are read back through BreakpointLines. OnNewDebuger moves the start, exit and PC-update
 * subscriptions to the new debugger. Debug start reloads the text, exit clears the PC mark, and PC
 * updates move the mark, each posted to the UI thread when raised elsewhere. Focusing the editor
 * sets the program-wide flag that makes debug commands work on the disassembly.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DebugService;
using ZGuiDoc;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// 反汇编窗口：调试开始后显示下载代码的反汇编（第n行对应地址n-1），
    /// 标出PC所在行，图标栏上可以设置断点
    /// </summary>
    public class FormDisassembly : Form
    {
        #region 成员
        private AbstractDebuger _debuger;
        private EditorControl editor;
        #endregion

        #region 属性
        /// <summary>
        /// 只读的反汇编编辑器
        /// </summary>
        public EditorControl Editor
        {
            get { return editor; }
        }

        /// <summary>
        /// 图标栏上设置的断点行（从1开始，第n行对应地址n-1）
        /// </summary>
        public List<int> BreakpointLines
        {
            // Built from the editor's marks on every read, so it always matches what the icon bar
            // shows.
            get { return editor.GetMarkedLines(LineMark.Breakpoint); }
        }
        #endregion

        #region 构造函数
        public FormDisassembly(FormMain f)
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.editor = new EditorControl();
            this.SuspendLayout();

            this.editor.Dock = DockStyle.Fill;
            this.editor.ReadOnly = true;
            this.editor.IsIconBarVisible = true;
            this.editor.ShowLineNumbers = false;
            this.editor.IconBarClick += new EventHandler<int>(editor_IconBarClick);
            this.editor.Enter += new EventHandler(editor_Enter);

            this.Text = "反汇编窗口";
            this.ClientSize = new Size(300, 400);
            this.Controls.Add(this.editor);
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 新的调试器：调试开始时载入反汇编，PC改变时标出PC行
        /// </summary>
        public void OnNewDebuger(AbstractDebuger d)
        {
            // Detach from the old debugger so its events stop reaching this window.
            if (_debuger != null)
            {
                _debuger.OnDebugStart -= new EventHandler<DebugEventArgs>(Debuger_OnDebugStart);
                _debuger.OnDebugExit -= new EventHandler<DebugEventArgs>(Debuger_OnDebugExit);
                _debuger.OnUpdatePcValue -= new EventHandler<DebugUpdateValueEventArgs>(Debuger_OnUpdatePcValue);
            }
            _debuger = d;
            if (_debuger != null)
            {
                _debuger.OnDebugStart += new EventHandler<DebugEventArgs>(Debuger_OnDebugStart);
                _debuger.OnDebugExit += new EventHandler<DebugEventArgs>(Debuger_OnDebugExit);
                _debuger.OnUpdatePcValue += new EventHandler<DebugUpdateValueEventArgs>(Debuger_OnUpdatePcValue);
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 载入调试器的反汇编行，保留仍在范围内的断点
        /// </summary>
        private void LoadDisassembly()
        {
            if (_debuger == null || _debuger.DisassemblyDebuger == null)
            {
                return;
            }
            // Captured before the text is replaced so the breakpoints can be marked again
            // afterwards.
            List<int> breakpoints = BreakpointLines;
            string[] lines = _debuger.DisassemblyDebuger.GetDisassemblyLines();
            editor.Text = string.Join("\n", lines);
            for (int i = 0; i < breakpoints.Count; i++)
            {
                if (breakpoints[i] <= lines.Length)
                {
                    editor.SetLineMark(breakpoints[i], LineMark.Breakpoint);
                }
            }
        }

        /// <summary>
        /// 标出PC所在行并滚动到该行
        /// </summary>
        private void ShowPC(uint pc)
        {
            // Cleared first so that at most one line carries the PC mark.
            editor.ClearLineMarks(LineMark.PC);
            int line = (int)pc + 1;
            if (line <= editor.Lines.Length)
            {
                editor.SetLineMark(line, LineMark.PC);
                editor.GotoLine(line, 0);
            }
        }
        #endregion

        #region 事件处理
        private void Debuger_OnDebugStart(object sender, DebugEventArgs e)
        {
            if (InvokeRequired)
            {
                // Debug start may be raised off the UI thread, and the editor must be touched on
                // it.
                BeginInvoke(new MethodInvoker(LoadDisassembly));
                return;
            }
            LoadDisassembly();
        }

        private void Debuger_OnDebugExit(object sender, DebugEventArgs e)
        {
            if (InvokeRequired)
            {
                // The exit event is posted to the UI thread the same way as debug start.
                BeginInvoke(new MethodInvoker(() => editor.ClearLineMarks(LineMark.PC)));
                return;
            }
            editor.ClearLineMarks(LineMark.PC);
        }

        private void Debuger_OnUpdatePcValue(object sender, DebugUpdateValueEventArgs e)
        {
            if (InvokeRequired)
            {
                // e.PC is read now and passed as the argument, so the posted call shows this
                // event's PC.
                BeginInvoke(new Action<uint>(ShowPC), e.PC);
                return;
            }
            ShowPC(e.PC);
        }

        /// <summary>
        /// 点击图标栏切换该行的断点，调试中马上下载断点
        /// </summary>
        private void editor_IconBarClick(object sender, int line)
        {
            // Clicks beside empty space below the last line are ignored.
            if (line < 1 || line > editor.Lines.Length)
            {
                return;
            }
            // A click toggles: it removes an existing breakpoint and otherwise adds one.
            if (editor.HasLineMark(line, LineMark.Breakpoint))
            {
                editor.ClearLineMark(line, LineMark.Breakpoint);
            }
            else
            {
                editor.SetLineMark(line, LineMark.Breakpoint);
            }
            //调试中马上下载断点（不在调试中时不下载）
            Program.mainForm.DoDownloadBreakpoints();
        }

        /// <summary>
        /// 反汇编窗口获得焦点后，调试命令按反汇编执行
        /// </summary>
        private void editor_Enter(object sender, EventArgs e)
        {
            // Other commands read this program-wide flag; leaving the editor does not reset it in
            // this window.
            Program.IsDisassemblyDebuger = true;
        }
        #endregion
    }
}
