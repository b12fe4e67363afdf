/*
 * Asks whether to disconnect: the disconnect button closes with Yes, the continue button with No,
 * and both Enter and Esc choose continue.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs
{
    /// <summary>
    /// 断开连接还是继续：断开返回DialogResult.Yes，继续返回DialogResult.No
    /// </summary>
    public class FormConnectTip : Form
    {
        #region 成员
        private Label labelTip;
        private Button buttonDisconnect;
        private Button buttonContinue;
        #endregion

        #region 构造函数
        public FormConnectTip()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelTip = new Label();
            this.buttonDisconnect = new Button();
            this.buttonContinue = new Button();
            this.SuspendLayout();

            this.labelTip.Location = new Point(12, 15);
            this.labelTip.Size = new Size(276, 40);
            this.labelTip.Text = "断开连接还是继续？";

            this.buttonDisconnect.Location = new Point(124, 62);
            this.buttonDisconnect.Size = new Size(80, 25);
            this.buttonDisconnect.Text = "断开连接";
            this.buttonDisconnect.DialogResult = DialogResult.Yes;

            this.buttonContinue.Location = new Point(210, 62);
            this.buttonContinue.Size = new Size(80, 25);
            this.buttonContinue.Text = "继续";
            this.buttonContinue.DialogResult = DialogResult.No;

            this.ClientSize = new Size(300, 97);
            this.Controls.Add(this.labelTip);
            this.Controls.Add(this.buttonDisconnect);
            this.Controls.Add(this.buttonContinue);
            this.AcceptButton = this.buttonContinue;
            this.CancelButton = this.buttonContinue;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "提示";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
