/*
 * Edits IDE settings held by AppSettingsLoader: Init copies the stored strings into the controls,
 * and buttonOK_Click writes them back and closes with OK only when every write succeeds. Booleans
 * are stored as "true"/"false" and the font as a FontConverter invariant string. The font is
 * written only when it was chosen in the font dialog during this session, tracked by _fontChanged,
 * so a font never set stays empty in the settings. Init must run before the dialog is shown for
 * the controls and SelectedFont to hold the stored values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs
{
    /// <summary>
    /// IDE设置：app_settings.xml中的PICC路径,EEPROM,下载,更新提示和字体。确定时保存
    /// </summary>
    public class FormAppSettings : Form
    {
        #region 成员
        /// <summary>
        /// 字体设置的保存格式: FontConverter的InvariantString,例如"Courier New, 10pt"
        /// </summary>
        private FontConverter _fontConverter = new FontConverter();
        /// <summary>
        /// Not null after Init: falls back to Control.DefaultFont when nothing usable is stored.
        /// </summary>
        private Font _selectedFont;
        private bool _fontChanged = false;
        private Label labelPiccPath;
        private TextBox textPiccPath;
        private Button buttonBrowsePicc;
        private CheckBox checkEepromEnable;
        private CheckBox checkEraseEeprom;
        private CheckBox checkRepowerOn;
        private CheckBox checkDeviceUpdate;
        private CheckBox checkSimulatorUpdate;
        private Label labelFont;
        private TextBox textFont;
        private Button buttonFont;
        private Button buttonOK;
        private Button buttonCancel;
        #endregion

        #region 构造函数
        public FormAppSettings()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.labelPiccPath = new Label();
            this.textPiccPath = new TextBox();
            this.buttonBrowsePicc = new Button();
            this.checkEepromEnable = new CheckBox();
            this.checkEraseEeprom = new CheckBox();
            this.checkRepowerOn = new CheckBox();
            this.checkDeviceUpdate = new CheckBox();
            this.checkSimulatorUpdate = new CheckBox();
            this.labelFont = new Label();
            this.textFont = new TextBox();
            this.buttonFont = new Button();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            this.labelPiccPath.AutoSize = true;
            this.labelPiccPath.Location = new Point(12, 15);
            this.labelPiccPath.Text = "PICC编译器:";

            this.textPiccPath.Location = new Point(96, 12);
            this.textPiccPath.Size = new Size(286, 21);

            this.buttonBrowsePicc.Location = new Point(388, 11);
            this.buttonBrowsePicc.Size = new Size(60, 23);
            this.buttonBrowsePicc.Text = "浏览...";
            this.buttonBrowsePicc.Click += new EventHandler(buttonBrowsePicc_Click);

            this.checkEepromEnable.AutoSize = true;
            this.checkEepromEnable.Location = new Point(15, 46);
            this.checkEepromEnable.Text = "调试时读取EEPROM";

            this.checkEraseEeprom.AutoSize = true;
            this.checkEraseEeprom.Location = new Point(15, 72);
            this.checkEraseEeprom.Text = "下载时擦除EEPROM";

            this.checkRepowerOn.AutoSize = true;
            this.checkRepowerOn.Location = new Point(15, 98);
            this.checkRepowerOn.Text = "下载后重新上电";

            this.checkDeviceUpdate.AutoSize = true;
            this.checkDeviceUpdate.Location = new Point(15, 124);
            this.checkDeviceUpdate.Text = "提示仿真器更新";

            this.checkSimulatorUpdate.AutoSize = true;
            this.checkSimulatorUpdate.Location = new Point(15, 150);
            this.checkSimulatorUpdate.Text = "提示仿真芯片更新";

            this.labelFont.AutoSize = true;
            this.labelFont.Location = new Point(12, 183);
            this.labelFont.Text = "字体:";

            this.textFont.Location = new Point(96, 180);
            this.textFont.Size = new Size(286, 21);
            this.textFont.ReadOnly = true;

            this.buttonFont.Location = new Point(388, 179);
            this.buttonFont.Size = new Size(60, 23);
            this.buttonFont.Text = "选择...";
            this.buttonFont.Click += new EventHandler(buttonFont_Click);

            this.buttonOK.Location = new Point(292, 220);
            this.buttonOK.Size = new Size(75, 25);
            this.buttonOK.Text = "确定";
            this.buttonOK.Click += new EventHandler(buttonOK_Click);

            this.buttonCancel.Location = new Point(373, 220);
            this.buttonCancel.Size = new Size(75, 25);
            this.buttonCancel.Text = "取消";
            this.buttonCancel.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(460, 257);
            this.Controls.Add(this.labelPiccPath);
            this.Controls.Add(this.textPiccPath);
            this.Controls.Add(this.buttonBrowsePicc);
            this.Controls.Add(this.checkEepromEnable);
            this.Controls.Add(this.checkEraseEeprom);
            this.Controls.Add(this.checkRepowerOn);
            this.Controls.Add(this.checkDeviceUpdate);
            this.Controls.Add(this.checkSimulatorUpdate);
            this.Controls.Add(this.labelFont);
            this.Controls.Add(this.textFont);
            this.Controls.Add(this.buttonFont);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "设置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region 属性
        /// <summary>
        /// 选择的字体;没有选择时为设置中的字体(没有设置时为默认字体)
        /// </summary>
        public Font SelectedFont
        {
            get
            {
                return _selectedFont;
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 读取设置
        /// </summary>
        public void Init(Project p)
        {
            // Key strings here must match those written in buttonOK_Click exactly, or a value
            // would be saved under one key and read from another.
            textPiccPath.Text = AppSettingsLoader.GetProperty(@"picc-path");
            checkEepromEnable.Checked = IsTrue(@"eeprom-enable");
            checkEraseEeprom.Checked = IsTrue(@"download-earse-eeprom");
            checkRepowerOn.Checked = IsTrue(@"repoweron-after-download");
            checkDeviceUpdate.Checked = IsTrue(@"device-update");
            checkSimulatorUpdate.Checked = IsTrue(@"simulator-update");

            _selectedFont = null;
            string fontString = AppSettingsLoader.GetProperty(@"font");
            // An empty or whitespace-only value skips parsing and leads to the default font below.
            if (fontString.Trim() != "")
            {
                try
                {
                    // A parse exception is logged and `as Font` yields null for any other result;
                    // both end in the default font.
                    _selectedFont = _fontConverter.ConvertFromInvariantString(fontString) as Font;
                }
                catch (Exception ex)
                {
                    IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                }
            }
            if (_selectedFont == null)
            {
                _selectedFont = Control.DefaultFont;
            }
            // Reset so the default font shown here is not saved unless the user picks a font.
            _fontChanged = false;
            textFont.Text = _fontConverter.ConvertToInvariantString(_selectedFont);
        }
        #endregion

        #region 私有方法
        private static bool IsTrue(string key)
        {
            // Case-insensitive: "True" and "TRUE" count as true; anything else, including an empty
            // value, is false.
            return AppSettingsLoader.GetProperty(key).ToLower() == @"true";
        }

        private static string BoolString(bool b)
        {
            return b ? @"true" : @"false";
        }
        #endregion

        #region 事件处理
        private void buttonBrowsePicc_Click(object sender, EventArgs e)
        {
            IDEGlobal.BrowseFolder(textPiccPath, "选择PICC编译器文件夹");
        }

        private void buttonFont_Click(object sender, EventArgs e)
        {
            FontDialog dlg = new FontDialog();
            // The dialog opens on the current font.
            dlg.Font = _selectedFont;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                _selectedFont = dlg.Font;
                _fontChanged = true;
                textFont.Text = _fontConverter.ConvertToInvariantString(_selectedFont);
            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Writes happen one by one, so if one throws, those before it stay applied.
                AppSettingsLoader.SetProperty(@"picc-path", textPiccPath.Text.Trim());
                AppSettingsLoader.SetProperty(@"eeprom-enable", BoolString(checkEepromEnable.Checked));
                AppSettingsLoader.SetProperty(@"download-earse-eeprom", BoolString(checkEraseEeprom.Checked));
                AppSettingsLoader.SetProperty(@"repoweron-after-download", BoolString(checkRepowerOn.Checked));
                AppSettingsLoader.SetProperty(@"device-update", BoolString(checkDeviceUpdate.Checked));
                AppSettingsLoader.SetProperty(@"simulator-update", BoolString(checkSimulatorUpdate.Checked));
                //只在选择了字体时保存,没有设置过的字体保持为空
                if (_fontChanged)
                {
                    AppSettingsLoader.SetProperty(@"font", _fontConverter.ConvertToInvariantString(_selectedFont));
                }
                // Setting DialogResult closes the modal dialog; it is reached only when every
                // write above succeeded.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                // The dialog stays open after the error so the user can retry or cancel.
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion
    }
}
