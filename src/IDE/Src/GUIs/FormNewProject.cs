/*
 * Collects a project name, parent folder, chip and language, and then builds the project on disk
 * through GetNewProject. buttonOK_Click closes with OK only when all three required inputs are
 * present. GetNewProject relies on that, so call it only after an OK result.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace IDE.Src.GUIs
{
    /// <summary>
    /// 新建项目：项目名称,位置,芯片和语言(C/汇编)。
    /// 项目建在 位置\项目名称 文件夹中,带一个main.c或main.asm
    /// </summary>
    public class FormNewProject : Form
    {
        #region 成员
        private Label labelName;
        private TextBox textName;
        private Label labelFolder;
        private TextBox textFolder;
        private Button buttonBrowse;
        private Label labelChip;
        private ComboBox comboChip;
        private Label labelLanguage;
        private RadioButton radioC;
        private RadioButton radioAsm;
        private Button buttonOK;
        private Button buttonCancel;
        #endregion

        #region 构造函数
        public FormNewProject(FormMain f)
        {
            InitializeComponent();
            // The chip list is filled once, at construction, and starts with nothing selected, so
            // the user must pick a chip.
            comboChip.Items.AddRange(FormChooseChip.GetChipNames().ToArray());
        }

        private void InitializeComponent()
        {
            this.labelName = new Label();
            this.textName = new TextBox();
            this.labelFolder = new Label();
            this.textFolder = new TextBox();
            this.buttonBrowse = new Button();
            this.labelChip = new Label();
            this.comboChip = new ComboBox();
            this.labelLanguage = new Label();
            this.radioC = new RadioButton();
            this.radioAsm = new RadioButton();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            this.labelName.AutoSize = true;
            this.labelName.Location = new Point(12, 15);
            this.labelName.Text = "项目名称:";

            this.textName.Location = new Point(90, 12);
            this.textName.Size = new Size(298, 21);

            this.labelFolder.AutoSize = true;
            this.labelFolder.Location = new Point(12, 48);
            this.labelFolder.Text = "位置:";

            this.textFolder.Location = new Point(90, 45);
            this.textFolder.Size = new Size(232, 21);

            this.buttonBrowse.Location = new Point(328, 44);
            this.buttonBrowse.Size = new Size(60, 23);
            this.buttonBrowse.Text = "浏览...";
            this.buttonBrowse.Click += new EventHandler(buttonBrowse_Click);

            this.labelChip.AutoSize = true;
            this.labelChip.Location = new Point(12, 81);
            this.labelChip.Text = "芯片:";

            this.comboChip.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboChip.Location = new Point(90, 78);
            this.comboChip.Size = new Size(298, 21);

            this.labelLanguage.AutoSize = true;
            this.labelLanguage.Location = new Point(12, 113);
            this.labelLanguage.Text = "语言:";

            this.radioC.Checked = true;
            this.radioC.Location = new Point(90, 110);
            this.radioC.Size = new Size(60, 20);
            this.radioC.Text = "C";

            this.radioAsm.Location = new Point(160, 110);
            this.radioAsm.Size = new Size(80, 20);
            this.radioAsm.Text = "汇编";

            this.buttonOK.Location = new Point(232, 148);
            this.buttonOK.Size = new Size(75, 25);
            this.buttonOK.Text = "确定";
            this.buttonOK.Click += new EventHandler(buttonOK_Click);

            this.buttonCancel.Location = new Point(313, 148);
            this.buttonCancel.Size = new Size(75, 25);
            this.buttonCancel.Text = "取消";
            this.buttonCancel.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(400, 185);
            this.Controls.Add(this.labelName);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.labelFolder);
            this.Controls.Add(this.textFolder);
            this.Controls.Add(this.buttonBrowse);
            this.Controls.Add(this.labelChip);
            this.Controls.Add(this.comboChip);
            this.Controls.Add(this.labelLanguage);
            this.Controls.Add(this.radioC);
            this.Controls.Add(this.radioAsm);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "新建项目";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 按输入新建项目: 建立项目文件夹,加载芯片,配置字取芯片的默认值,
        /// 在项目文件夹中建立main.c(或main.asm)并加入项目。项目文件由调用者保存。
        /// </summary>
        public Project GetNewProject()
        {
            string name = textName.Text.Trim();
            // For example, name "demo" under C:\work gives the folder C:\work\demo and the project
            // file C:\work\demo\demo plus PRJ_EXT. CreateDirectory also succeeds when that folder
            // already exists.
            string dir = Path.Combine(textFolder.Text.Trim(), name);
            Directory.CreateDirectory(dir);

            Project prj = new Project();
            prj.ProjectPath = Path.Combine(dir, name + Project.PRJ_EXT);
            prj.CurFileManager.DiskDirectory = dir;
            // The chip has to be loaded first, because the next line reads its default config word
            // into the project.
            prj.OnChipChanged(ChipLoader.LoadChip(comboChip.SelectedItem.ToString()));
            prj.ConfigValues = prj.CurChip.DefaultConfigWord;
            prj.Configuration = Project.DEFAULT_CONFIG;

            string mainFile = Path.Combine(dir, radioAsm.Checked ? "main.asm" : "main.c");
            IDEDocument doc = new IDEDocument(mainFile);
            // The main file is created on disk first and then registered with the project by its
            // full path.
            doc.CreateFile();
            prj.AddFile(mainFile, null);
            return prj;
        }
        #endregion

        #region 事件处理
        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            IDEGlobal.BrowseFolder(textFolder, "选择项目位置");
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The checks run in the order name, folder, chip. The first one that fails shows a
            // warning and keeps the dialog open.
            if (textName.Text.Trim() == "")
            {
                MessageBox.Show(@"请输入项目名称", @"Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (textFolder.Text.Trim() == "")
            {
                MessageBox.Show(@"请选择项目位置", @"Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (comboChip.SelectedItem == null)
            {
                MessageBox.Show(@"请选择芯片", @"Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            this.DialogResult = DialogResult.OK;
        }
        #endregion
    }
}
