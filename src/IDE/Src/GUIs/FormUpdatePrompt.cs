/*
 * Asks a yes-or-no question in a fixed-size modal dialog. Yes and No set DialogResult, and Enter
 * or Escape choose them, so ShowDialog returns Yes or No. Set MessageString before showing the
 * dialog, and read NextTip afterwards to see whether the box was ticked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs
{
    /// <summary>
    /// 仿真器/仿真芯片更新提示：是(Yes)更新，否(No)不更新；勾选"下次不再提示"后NextTip为true
    /// </summary>
    public class FormUpdatePrompt : Form
    {
        #region 成员
        private Label labelMessage;
        private CheckBox checkNextTip;
        private Button buttonYes;
        private Button buttonNo;
        #endregion

        #region 构造函数
        public FormUpdatePrompt()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelMessage = new Label();
            this.checkNextTip = new CheckBox();
            this.buttonYes = new Button();
            this.buttonNo = new Button();
            this.SuspendLayout();

            this.labelMessage.Location = new Point(12, 16);
            this.labelMessage.Size = new Size(336, 48);

            this.checkNextTip.AutoSize = true;
            this.checkNextTip.Location = new Point(12, 76);
            this.checkNextTip.Text = "下次不再提示";

            this.buttonYes.Location = new Point(188, 104);
            this.buttonYes.Size = new Size(75, 25);
            this.buttonYes.Text = "是";
            this.buttonYes.DialogResult = DialogResult.Yes;

            this.buttonNo.Location = new Point(273, 104);
            this.buttonNo.Size = new Size(75, 25);
            this.buttonNo.Text = "否";
            this.buttonNo.DialogResult = DialogResult.No;

            this.AcceptButton = this.buttonYes;
            this.CancelButton = this.buttonNo;
            this.ClientSize = new Size(360, 141);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.checkNextTip);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.buttonNo);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region 属性
        /// <summary>
        /// 提示信息
        /// </summary>
        public string MessageString
        {
            // This property is write-only. The label is a fixed 336 by 48 pixels, so any text
            // beyond that area is cut off.
            set
            {
                labelMessage.Text = value;
            }
        }

        /// <summary>
        /// 下次不再提示
        /// </summary>
        public bool NextTip
        {
            get
            {
                return checkNextTip.Checked;
            }
            set
            {
                checkNextTip.Checked = value;
            }
        }
        #endregion
    }
}
