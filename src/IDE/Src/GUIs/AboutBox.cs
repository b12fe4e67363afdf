/*
 * Shows a fixed-size dialog, laid out in code, with the application name and the executing
 * assembly's version. The single OK button is both accept and cancel, so Enter and Escape each
 * close it with OK.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace IDE.Src.GUIs
{
    /// <summary>
    /// 关于：产品名称和版本
    /// </summary>
    public class AboutBox : Form
    {
        #region 成员
        private Label labelProduct;
        private Label labelVersion;
        private Button buttonOK;

        /// <summary>
        /// 程序集版本号
        /// </summary>
        public static string AssemblyVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }
        #endregion

        #region 构造函数
        public AboutBox()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            string product = IDEGlobal.GetAppNameString();
            this.labelProduct = new Label();
            this.labelVersion = new Label();
            this.buttonOK = new Button();
            this.SuspendLayout();

            this.labelProduct.AutoSize = true;
            this.labelProduct.Location = new Point(20, 20);
            this.labelProduct.Font = new Font(this.Font.FontFamily, 12F, FontStyle.Bold);
            this.labelProduct.Text = product;

            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new Point(20, 52);
            this.labelVersion.Text = string.Format("版本 {0}", AssemblyVersion);

            this.buttonOK.Location = new Point(198, 82);
            this.buttonOK.Size = new Size(75, 25);
            this.buttonOK.Text = "确定";
            this.buttonOK.DialogResult = DialogResult.OK;

            this.ClientSize = new Size(285, 118);
            this.Controls.Add(this.labelProduct);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.buttonOK);
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonOK;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = string.Format("关于 {0}", product);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
