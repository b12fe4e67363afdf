/*
 * Shows a read-only, scrollable list of modified files and closes with Yes, No or Cancel from its
 * buttons; Enter means Yes and Esc means Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs
{
    /// <summary>
    /// 关闭项目前提示保存：列出未保存的文件，是(Yes)保存，否(No)不保存，取消(Cancel)不关闭
    /// </summary>
    public class FormFileSavePrompt : Form
    {
        #region 成员
        private Label labelTip;
        private TextBox textMessage;
        private Button buttonYes;
        private Button buttonNo;
        private Button buttonCancel;
        #endregion

        #region 构造函数
        public FormFileSavePrompt()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelTip = new Label();
            this.textMessage = new TextBox();
            this.buttonYes = new Button();
            this.buttonNo = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            this.labelTip.AutoSize = true;
            this.labelTip.Location = new Point(12, 12);
            this.labelTip.Text = "下列文件已修改，是否保存?";

            this.textMessage.Location = new Point(12, 36);
            this.textMessage.Size = new Size(456, 200);
            this.textMessage.Multiline = true;
            this.textMessage.ReadOnly = true;
            this.textMessage.TabStop = false;
            this.textMessage.ScrollBars = ScrollBars.Both;
            this.textMessage.WordWrap = false;
            this.textMessage.BackColor = SystemColors.Window;

            this.buttonYes.Location = new Point(222, 248);
            this.buttonYes.Size = new Size(75, 25);
            this.buttonYes.Text = "是";
            this.buttonYes.DialogResult = DialogResult.Yes;

            this.buttonNo.Location = new Point(307, 248);
            this.buttonNo.Size = new Size(75, 25);
            this.buttonNo.Text = "否";
            this.buttonNo.DialogResult = DialogResult.No;

            this.buttonCancel.Location = new Point(392, 248);
            this.buttonCancel.Size = new Size(75, 25);
            this.buttonCancel.Text = "取消";
            this.buttonCancel.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.buttonYes;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(480, 285);
            this.Controls.Add(this.labelTip);
            this.Controls.Add(this.textMessage);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.buttonNo);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "保存文件";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region 属性
        /// <summary>
        /// 未保存的文件列表 (多行文本)
        /// </summary>
        public string Message
        {
            // Write-only; set before showing. The multiline TextBox breaks lines only at \r\n, not
            // at a bare \n.
            set
            {
                textMessage.Text = value;
            }
        }
        #endregion
    }
}
