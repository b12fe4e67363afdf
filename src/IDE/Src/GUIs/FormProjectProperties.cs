/*
 * Shows a project's properties as read-only, scrollable text; OK, Enter and Escape all close it
 * with an OK result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs
{
    /// <summary>
    /// 项目属性：只读显示项目的属性文本 (Project.ToString())
    /// </summary>
    public class FormProjectProperties : Form
    {
        #region 成员
        private TextBox textInformation;
        private Button buttonOK;
        #endregion

        #region 构造函数
        public FormProjectProperties()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.textInformation = new TextBox();
            this.buttonOK = new Button();
            this.SuspendLayout();

            this.textInformation.Location = new Point(12, 12);
            this.textInformation.Size = new Size(496, 300);
            this.textInformation.Multiline = true;
            this.textInformation.ReadOnly = true;
            this.textInformation.ScrollBars = ScrollBars.Both;
            this.textInformation.WordWrap = false;
            this.textInformation.BackColor = SystemColors.Window;

            this.buttonOK.Location = new Point(433, 324);
            this.buttonOK.Size = new Size(75, 25);
            this.buttonOK.Text = "确定";
            this.buttonOK.DialogResult = DialogResult.OK;

            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonOK;
            this.ClientSize = new Size(520, 361);
            this.Controls.Add(this.textInformation);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "项目属性";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 显示项目属性文本 (多行)
        /// </summary>
        public void SetProjectInformation(string s)
        {
            textInformation.Text = s;
            // Places the caret at the start with no selection, so the text opens at the top
            // instead of highlighted.
            textInformation.Select(0, 0);
        }
        #endregion
    }
}
