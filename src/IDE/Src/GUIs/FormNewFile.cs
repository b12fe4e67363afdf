/*
 * Asks for a new file's name and one of four source extensions. The caller sets Dir, shows the
 * dialog, and reads Path after an OK result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs
{
    /// <summary>
    /// 新建文件：输入文件名并选择类型，Path为Dir下的完整路径
    /// </summary>
    public class FormNewFile : Form
    {
        #region 成员
        private string _dir = "";
        private Label labelDir;
        private Label labelName;
        private TextBox textName;
        private ComboBox comboType;
        private Button buttonOK;
        private Button buttonCancel;
        #endregion

        #region 构造函数
        public FormNewFile()
        {
            InitializeComponent();
            // Preselecting the first type keeps comboType.SelectedItem non-null, which Path
            // depends on.
            comboType.SelectedIndex = 0;
        }

        private void InitializeComponent()
        {
            this.labelDir = new Label();
            this.labelName = new Label();
            this.textName = new TextBox();
            this.comboType = new ComboBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            this.labelDir.AutoEllipsis = true;
            this.labelDir.Location = new Point(12, 12);
            this.labelDir.Size = new Size(376, 20);

            this.labelName.AutoSize = true;
            this.labelName.Location = new Point(12, 45);
            this.labelName.Text = "文件名:";

            this.textName.Location = new Point(72, 42);
            this.textName.Size = new Size(226, 21);

            this.comboType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboType.Items.AddRange(new object[] { ".c", ".h", ".asm", ".inc" });
            this.comboType.Location = new Point(308, 42);
            this.comboType.Size = new Size(80, 21);

            this.buttonOK.Location = new Point(232, 80);
            this.buttonOK.Size = new Size(75, 25);
            this.buttonOK.Text = "确定";
            this.buttonOK.Click += new EventHandler(buttonOK_Click);

            this.buttonCancel.Location = new Point(313, 80);
            this.buttonCancel.Size = new Size(75, 25);
            this.buttonCancel.Text = "取消";
            this.buttonCancel.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(400, 117);
            this.Controls.Add(this.labelDir);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.comboType);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "新建文件";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region 属性
        /// <summary>
        /// 新文件所在的文件夹
        /// </summary>
        public string Dir
        {
            set
            {
                _dir = value;
                labelDir.Text = "位置: " + value;
            }
        }

        /// <summary>
        /// 新文件的完整路径: Dir\文件名,文件名没有所选的扩展名时加上
        /// </summary>
        public string Path
        {
            get
            {
                // For example, "main" with .c gives Dir\main.c, and "MAIN.C" is kept as is because
                // the check ignores case. "main.h" with .c becomes main.h.c.
                string name = textName.Text.Trim();
                string ext = comboType.SelectedItem.ToString();
                if (!name.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
                {
                    name += ext;
                }
                return System.IO.Path.Combine(_dir, name);
            }
        }
        #endregion

        #region 事件处理
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Enter also lands here through AcceptButton. A blank or whitespace-only name keeps
            // the dialog open, so Path never sees an empty name after OK.
            if (textName.Text.Trim() == "")
            {
                MessageBox.Show(@"请输入文件名", @"Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }
        #endregion
    }
}
