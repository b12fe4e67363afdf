/*
 * Docked output window with two bottom tabs, each holding an output list: one for build and
 * download output and one for find-in-files results. ShowOutputString can be called from any
 * thread; it posts itself to the UI thread, switches to the output tab and appends the text. Other
 * code reaches the lists through the two properties.
 */
using System;
using System.Windows.Forms;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// 输出窗口：“输出”和“查找结果”两页
    /// </summary>
    public class FormMessageInfo : Form
    {
        #region 成员
        private TabControl tabControlMessage;
        private TabPage tabPageOutput;
        private TabPage tabPageFindInFiles;
        private OutputListControl frmOutput;
        private OutputListControl frmFindInFiles;
        #endregion

        #region 属性
        /// <summary>
        /// 编译、下载等输出
        /// </summary>
        public OutputListControl FrmOutput
        {
            get { return frmOutput; }
        }
        /// <summary>
        /// 在文件中查找的结果
        /// </summary>
        public OutputListControl FrmFindInFiles
        {
            get { return frmFindInFiles; }
        }
        #endregion

        #region 构造函数
        public FormMessageInfo(FormMain f, string title)
        {
            InitializeComponent();
            this.Text = title;
        }

        private void InitializeComponent()
        {
            this.tabControlMessage = new TabControl();
            this.tabPageOutput = new TabPage();
            this.tabPageFindInFiles = new TabPage();
            this.frmOutput = new OutputListControl();
            this.frmFindInFiles = new OutputListControl();
            this.tabControlMessage.SuspendLayout();
            this.SuspendLayout();

            this.frmOutput.Dock = DockStyle.Fill;
            this.frmFindInFiles.Dock = DockStyle.Fill;

            this.tabPageOutput.Text = "输出";
            this.tabPageOutput.Controls.Add(this.frmOutput);
            this.tabPageFindInFiles.Text = "查找结果";
            this.tabPageFindInFiles.Controls.Add(this.frmFindInFiles);

            this.tabControlMessage.Dock = DockStyle.Fill;
            this.tabControlMessage.Alignment = TabAlignment.Bottom;
            this.tabControlMessage.TabPages.Add(this.tabPageOutput);
            this.tabControlMessage.TabPages.Add(this.tabPageFindInFiles);

            this.ClientSize = new System.Drawing.Size(600, 200);
            this.Controls.Add(this.tabControlMessage);
            this.ShowInTaskbar = false;
            this.tabControlMessage.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 在输出页追加文本（可含\r\n）并显示输出页，任意线程都可以调用
        /// </summary>
        public void ShowOutputString(string s)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(ShowOutputString), s);
                return;
            }
            // The output tab is selected on every call, so new output comes forward even while the
            // find results are showing.
            tabControlMessage.SelectedTab = tabPageOutput;
            frmOutput.AppendText(s);
        }

        /// <summary>
        /// 显示查找结果页
        /// </summary>
        public void ShowFindInFilesPage()
        {
            // This method is not marshalled, so call it from the UI thread.
            tabControlMessage.SelectedTab = tabPageFindInFiles;
        }
        #endregion
    }
}
