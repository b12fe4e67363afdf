/*
 * Lists chip names taken from the .chip files in the configuration\chips folder beside the
 * executable, and on OK loads the selected name through ChipLoader into the Chip property. The
 * dialog closes with OK only after loading succeeds; no selection, or a load exception, keeps it
 * open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace IDE.Src.GUIs
{
    /// <summary>
    /// 选择芯片：列出configuration\chips下的芯片文件，确定时加载选中的芯片
    /// </summary>
    public class FormChooseChip : Form
    {
        #region 成员
        private Label labelChip;
        private ListBox listChips;
        private Button buttonOK;
        private Button buttonCancel;
        #endregion

        #region 构造函数
        public FormChooseChip()
        {
            InitializeComponent();
            // Filled once here, so files added later appear only in a new instance of the form.
            listChips.Items.AddRange(GetChipNames().ToArray());
        }

        private void InitializeComponent()
        {
            this.labelChip = new Label();
            this.listChips = new ListBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            this.labelChip.AutoSize = true;
            this.labelChip.Location = new Point(12, 12);
            this.labelChip.Text = "芯片:";

            this.listChips.Location = new Point(12, 34);
            this.listChips.Size = new Size(256, 220);
            this.listChips.IntegralHeight = false;

            this.buttonOK.Location = new Point(112, 266);
            this.buttonOK.Size = new Size(75, 25);
            this.buttonOK.Text = "确定";
            this.buttonOK.Click += new EventHandler(buttonOK_Click);

            this.buttonCancel.Location = new Point(193, 266);
            this.buttonCancel.Size = new Size(75, 25);
            this.buttonCancel.Text = "取消";
            this.buttonCancel.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(280, 303);
            this.Controls.Add(this.labelChip);
            this.Controls.Add(this.listChips);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "选择芯片";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region 属性
        /// <summary>
        /// 选中的芯片,确定之后有效
        /// </summary>
        public Chip Chip { get; private set; }
        #endregion

        #region 公共方法
        /// <summary>
        /// 支持的芯片: 程序目录configuration\chips下的*.chip文件名(不含扩展名),按名字排序
        /// </summary>
        public static List<string> GetChipNames()
        {
            List<string> names = new List<string>();
            // Built from Application.StartupPath, so it does not depend on the current working
            // directory.
            string dir = Application.StartupPath + "\\configuration\\chips";
            // A missing folder gives an empty list instead of an exception.
            if (Directory.Exists(dir))
            {
                foreach (string file in Directory.GetFiles(dir, "*.chip"))
                {
                    names.Add(Path.GetFileNameWithoutExtension(file));
                }
            }
            // Case is ignored and Ordinal compares characters directly, so "b","A" sorts to
            // "A","b".
            names.Sort(StringComparer.OrdinalIgnoreCase);
            return names;
        }
        #endregion

        #region 事件处理
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (listChips.SelectedItem == null)
            {
                MessageBox.Show(@"请选择芯片", @"Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            try
            {
                // Passes the file name without its extension.
                Chip = ChipLoader.LoadChip(listChips.SelectedItem.ToString());
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion
    }
}
