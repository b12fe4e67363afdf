/*
 * Lists the files in the manuals folder beside the executable and opens the chosen one with
 * whatever program the shell associates with it. The list is filled once in the constructor.
 * Double-click and the Open button both go through OpenSelected.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace IDE.Src.GUIs
{
    /// <summary>
    /// 用户手册：列出程序目录下manuals文件夹中的文件，用系统程序打开选中的文件
    /// </summary>
    public class FormManuals : Form
    {
        #region 成员
        private Label labelInfo;
        private ListBox listManuals;
        private Button buttonOpen;
        private Button buttonClose;
        private string manualsDir;
        #endregion

        #region 构造函数
        public FormManuals()
        {
            InitializeComponent();
            // The folder is resolved against the startup directory, so the list is the same
            // wherever the IDE was launched from.
            manualsDir = Path.Combine(Application.StartupPath, "manuals");
            if (Directory.Exists(manualsDir))
            {
                string[] files = Directory.GetFiles(manualsDir);
                Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                foreach (string file in files)
                {
                    listManuals.Items.Add(Path.GetFileName(file));
                }
            }
            if (listManuals.Items.Count > 0)
            {
                labelInfo.Text = "双击打开用户手册:";
                listManuals.SelectedIndex = 0;
            }
            else
            {
                // A missing or empty folder disables both the list and the Open button, so neither
                // can reach OpenSelected.
                labelInfo.Text = "没有找到用户手册";
                listManuals.Enabled = false;
                buttonOpen.Enabled = false;
            }
        }

        private void InitializeComponent()
        {
            this.labelInfo = new Label();
            this.listManuals = new ListBox();
            this.buttonOpen = new Button();
            this.buttonClose = new Button();
            this.SuspendLayout();

            this.labelInfo.AutoSize = true;
            this.labelInfo.Location = new Point(12, 12);

            this.listManuals.Location = new Point(12, 32);
            this.listManuals.Size = new Size(336, 160);
            this.listManuals.DoubleClick += new EventHandler(listManuals_DoubleClick);

            this.buttonOpen.Location = new Point(192, 202);
            this.buttonOpen.Size = new Size(75, 25);
            this.buttonOpen.Text = "打开";
            this.buttonOpen.Click += new EventHandler(buttonOpen_Click);

            this.buttonClose.Location = new Point(273, 202);
            this.buttonClose.Size = new Size(75, 25);
            this.buttonClose.Text = "关闭";
            this.buttonClose.DialogResult = DialogResult.Cancel;

            this.ClientSize = new Size(360, 238);
            this.Controls.Add(this.labelInfo);
            this.Controls.Add(this.listManuals);
            this.Controls.Add(this.buttonOpen);
            this.Controls.Add(this.buttonClose);
            this.CancelButton = this.buttonClose;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "用户手册";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region 事件
        private void OpenSelected()
        {
            if (listManuals.SelectedItem == null)
            {
                return;
            }
            try
            {
                // The list holds only file names, so the folder is joined back here.
                // UseShellExecute lets the shell choose the viewer by file extension.
                ProcessStartInfo info = new ProcessStartInfo(Path.Combine(manualsDir, (string)listManuals.SelectedItem));
                info.UseShellExecute = true;
                Process.Start(info);
            }
            catch (Exception ex)
            {
                // A failure, such as a file with no associated program, is logged with its stack
                // trace and shown in a message, and the dialog stays open.
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void listManuals_DoubleClick(object sender, EventArgs e)
        {
            OpenSelected();
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            OpenSelected();
        }
        #endregion
    }
}
