/*
 * Shows a centered progress notice with no title-bar buttons; the caller sets MessageString and
 * closes the form when the work is done.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs
{
    /// <summary>
    /// 进行中的提示（如上电检测）
    /// </summary>
    public class FormMsg : Form
    {
        #region 成员
        private Label labelMessage;

        /// <summary>
        /// 提示文字
        /// </summary>
        public string MessageString
        {
            set { labelMessage.Text = value; }
        }
        #endregion

        #region 构造函数
        public FormMsg()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelMessage = new Label();
            this.SuspendLayout();

            this.labelMessage.Dock = DockStyle.Fill;
            this.labelMessage.TextAlign = ContentAlignment.MiddleCenter;
            this.labelMessage.Text = "";

            this.ClientSize = new Size(320, 80);
            this.Controls.Add(this.labelMessage);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "提示";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
