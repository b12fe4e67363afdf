/*
 * Edits a project's build settings. Init copies the project's values into the controls, and
 * buttonOK_Click writes them all back and closes with OK; Cancel writes nothing. The chip is the
 * exception, because it is changed through the main form straight away. Init must run before the
 * form is shown, since both handlers use _project.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs
{
    /// <summary>
    /// 项目设置：芯片(通过FormMain.DoChangeChip更改),输出类型,优化等级,堆栈,清RAM,入口文件。
    /// 确定时写回项目,取消时不写
    /// </summary>
    public class FormProjectSettings : Form
    {
        #region 成员
        private FormMain _mainForm;
        private Project _project;
        private Label labelChip;
        private TextBox textChip;
        private Button buttonChangeChip;
        private Label labelOutputType;
        private ComboBox comboOutputType;
        private Label labelOptLevel;
        private ComboBox comboOptLevel;
        private Label labelStack;
        private NumericUpDown numericStack;
        private CheckBox checkCleanRam;
        private Label labelEntryFile;
        private ComboBox comboEntryFile;
        private Button buttonOK;
        private Button buttonCancel;
        #endregion

        #region 构造函数
        public FormProjectSettings(FormMain f)
        {
            _mainForm = f;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelChip = new Label();
            this.textChip = new TextBox();
            this.buttonChangeChip = new Button();
            this.labelOutputType = new Label();
            this.comboOutputType = new ComboBox();
            this.labelOptLevel = new Label();
            this.comboOptLevel = new ComboBox();
            this.labelStack = new Label();
            this.numericStack = new NumericUpDown();
            this.checkCleanRam = new CheckBox();
            this.labelEntryFile = new Label();
            this.comboEntryFile = new ComboBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericStack)).BeginInit();
            this.SuspendLayout();

            this.labelChip.AutoSize = true;
            this.labelChip.Location = new Point(12, 15);
            this.labelChip.Text = "芯片:";

            this.textChip.Location = new Point(90, 12);
            this.textChip.Size = new Size(212, 21);
            this.textChip.ReadOnly = true;
            this.textChip.TabStop = false;

            this.buttonChangeChip.Location = new Point(308, 11);
            this.buttonChangeChip.Size = new Size(80, 23);
            this.buttonChangeChip.Text = "更改芯片";
            this.buttonChangeChip.Click += new EventHandler(buttonChangeChip_Click);

            this.labelOutputType.AutoSize = true;
            this.labelOutputType.Location = new Point(12, 48);
            this.labelOutputType.Text = "输出类型:";

            //下标与ProjectOutputType的值一致
            this.comboOutputType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboOutputType.Items.AddRange(new object[] { "CCS", "LIB" });
            this.comboOutputType.Location = new Point(90, 45);
            this.comboOutputType.Size = new Size(298, 21);

            this.labelOptLevel.AutoSize = true;
            this.labelOptLevel.Location = new Point(12, 81);
            this.labelOptLevel.Text = "优化等级:";

            //Release编译时的--OPT参数,可以输入其它值
            this.comboOptLevel.Items.AddRange(new object[] { "debug", "all", "speed", "space" });
            this.comboOptLevel.Location = new Point(90, 78);
            this.comboOptLevel.Size = new Size(298, 21);

            this.labelStack.AutoSize = true;
            this.labelStack.Location = new Point(12, 114);
            this.labelStack.Text = "堆栈级数:";

            this.numericStack.Location = new Point(90, 111);
            this.numericStack.Size = new Size(80, 21);
            this.numericStack.Minimum = 0;
            this.numericStack.Maximum = 255;

            this.checkCleanRam.AutoSize = true;
            this.checkCleanRam.Location = new Point(200, 112);
            this.checkCleanRam.Text = "清RAM";

            this.labelEntryFile.AutoSize = true;
            this.labelEntryFile.Location = new Point(12, 147);
            this.labelEntryFile.Text = "入口文件:";

            this.comboEntryFile.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboEntryFile.Location = new Point(90, 144);
            this.comboEntryFile.Size = new Size(298, 21);

            this.buttonOK.Location = new Point(232, 184);
            this.buttonOK.Size = new Size(75, 25);
            this.buttonOK.Text = "确定";
            this.buttonOK.Click += new EventHandler(buttonOK_Click);

            this.buttonCancel.Location = new Point(313, 184);
            this.buttonCancel.Size = new Size(75, 25);
            this.buttonCancel.Text = "取消";
            this.buttonCancel.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(400, 221);
            this.Controls.Add(this.labelChip);
            this.Controls.Add(this.textChip);
            this.Controls.Add(this.buttonChangeChip);
            this.Controls.Add(this.labelOutputType);
            this.Controls.Add(this.comboOutputType);
            this.Controls.Add(this.labelOptLevel);
            this.Controls.Add(this.comboOptLevel);
            this.Controls.Add(this.labelStack);
            this.Controls.Add(this.numericStack);
            this.Controls.Add(this.checkCleanRam);
            this.Controls.Add(this.labelEntryFile);
            this.Controls.Add(this.comboEntryFile);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "项目设置";
            ((System.ComponentModel.ISupportInitialize)(this.numericStack)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 显示项目p的设置
        /// </summary>
        public void Init(Project p)
        {
            _project = p;
            this.Text = "项目设置 - " + System.IO.Path.GetFileNameWithoutExtension(p.ProjectPath);
            textChip.Text = p.CurChip.Name;
            // Any output type other than LIB shows as index 0, CCS.
            comboOutputType.SelectedIndex = (p.PrjOutputType == ProjectOutputType.LIB) ? 1 : 0;
            comboOptLevel.Text = p.OptLevel;
            // The stack is clamped to the spinner's 0..255 range, because NumericUpDown throws on
            // an out-of-range Value. A stack of 300 shows as 255, and -1 shows as 0.
            numericStack.Value = Math.Max(numericStack.Minimum, Math.Min(numericStack.Maximum, p.Stack));
            checkCleanRam.Checked = p.IsCleanRam;

            //入口文件: 项目中的.c和.asm文件 (完整路径)
            comboEntryFile.Items.Clear();
            List<IDEDocument> files = p.GetFiles(".c;.asm", null, null);
            foreach (IDEDocument doc in files)
            {
                comboEntryFile.Items.Add(doc.Path);
            }
            // An entry file that is not among the listed paths gives index -1 (no selection), and
            // OK then saves it as an empty string.
            comboEntryFile.SelectedIndex = comboEntryFile.Items.IndexOf(p.EntryFile);
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 更改芯片立即生效 (取消不会恢复), 配置字在对话框关闭后设置
        /// </summary>
        private void buttonChangeChip_Click(object sender, EventArgs e)
        {
            _mainForm.DoChangeChip(_project, false);
            // Refreshes the read-only chip box from the project, which DoChangeChip may have
            // altered.
            textChip.Text = _project.CurChip.Name;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            _project.PrjOutputType = (comboOutputType.SelectedIndex == 1) ? ProjectOutputType.LIB : ProjectOutputType.CCS;
            // The combo is editable, so text outside the list is kept as typed, minus surrounding
            // spaces.
            _project.OptLevel = comboOptLevel.Text.Trim();
            _project.Stack = (int)numericStack.Value;
            _project.IsCleanRam = checkCleanRam.Checked;
            _project.EntryFile = (comboEntryFile.SelectedItem != null) ? comboEntryFile.SelectedItem.ToString() : "";
            this.DialogResult = DialogResult.OK;
        }
        #endregion
    }
}
