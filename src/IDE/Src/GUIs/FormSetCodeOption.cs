/*
 * Builds one row per enabled config item of the project's chip and turns the chosen options back
 * into config words. Init reads each item's current bits from CurProject.ConfigValues and
 * preselects the matching option. GetConfigValues works on a copy, so the project's array is
 * untouched until the caller stores the result. CurProject must be set before Init, and Init must
 * run before GetConfigValues, because _valueBoxes holds the rows from the last Init.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs
{
    /// <summary>
    /// 芯片配置：芯片的每个使能的配置项一行(名称,取值,说明)。
    /// 当前值从项目的配置字中取出,确定后由GetConfigValues拼回配置字。
    /// </summary>
    public class FormSetCodeOption : Form
    {
        #region 成员
        /// <summary>
        /// 每个配置项的取值下拉框,Tag为ConfigWordItem,下标与ConfigValueList一致
        /// </summary>
        private List<ComboBox> _valueBoxes = new List<ComboBox>();
        private Panel panelItems;
        private Button buttonOK;
        private Button buttonCancel;
        #endregion

        #region 构造函数
        public FormSetCodeOption()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.panelItems = new Panel();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();

            this.panelItems.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.panelItems.AutoScroll = true;
            this.panelItems.BorderStyle = BorderStyle.FixedSingle;
            this.panelItems.Location = new Point(12, 12);
            this.panelItems.Size = new Size(696, 380);

            this.buttonOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOK.Location = new Point(552, 404);
            this.buttonOK.Size = new Size(75, 25);
            this.buttonOK.Text = "确定";
            this.buttonOK.DialogResult = DialogResult.OK;

            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.Location = new Point(633, 404);
            this.buttonCancel.Size = new Size(75, 25);
            this.buttonCancel.Text = "取消";
            this.buttonCancel.DialogResult = DialogResult.Cancel;

            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(720, 441);
            this.Controls.Add(this.panelItems);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "芯片配置";
            this.ResumeLayout(false);
        }
        #endregion

        #region 属性
        public Project CurProject { private get; set; }
        #endregion

        #region 公共方法
        /// <summary>
        /// 按CurProject的芯片和配置字填充配置项
        /// </summary>
        public void Init()
        {
            // Clearing both the panel and _valueBoxes lets Init run again after a chip change
            // without leaving stale rows.
            panelItems.Controls.Clear();
            _valueBoxes.Clear();
            this.Text = "芯片配置 - " + CurProject.CurChip.Name;

            int y = 8;
            foreach (ConfigWordItem item in CurProject.CurChip.ConfigItemList)
            {
                if (!item.Enable)
                {
                    continue;
                }
                Label labelName = new Label();
                labelName.AutoEllipsis = true;
                labelName.Location = new Point(8, y + 3);
                labelName.Size = new Size(150, 20);
                labelName.Text = item.Name;

                ComboBox comboValue = new ComboBox();
                comboValue.DropDownStyle = ComboBoxStyle.DropDownList;
                comboValue.Location = new Point(164, y);
                comboValue.Size = new Size(220, 21);
                comboValue.Tag = item;
                foreach (ConfigWordItemValue v in item.ConfigValueList)
                {
                    comboValue.Items.Add(v.Name);
                }
                // When neither the stored bits nor the default match an option, the index is -1
                // and the row has no selection, which GetConfigValues then skips.
                comboValue.SelectedIndex = FindValueIndex(item, GetItemValue(item, CurProject.ConfigValues));

                Label labelDescription = new Label();
                labelDescription.AutoEllipsis = true;
                labelDescription.Location = new Point(392, y + 3);
                labelDescription.Size = new Size(280, 20);
                // Line breaks are flattened to spaces so the description fits the single-line
                // label.
                labelDescription.Text = (item.Description ?? "").Replace("\r", " ").Replace("\n", " ").Trim();

                panelItems.Controls.Add(labelName);
                panelItems.Controls.Add(comboValue);
                panelItems.Controls.Add(labelDescription);
                _valueBoxes.Add(comboValue);
                y += 28;
            }
        }

        /// <summary>
        /// 项目配置字的副本,每个配置项的位换成所选的值,再按芯片的config-word:
        /// (word &amp; AndValue) | OrValue
        /// </summary>
        public uint[] GetConfigValues()
        {
            uint[] words = (uint[])CurProject.ConfigValues.Clone();
            foreach (ComboBox comboValue in _valueBoxes)
            {
                ConfigWordItem item = (ConfigWordItem)comboValue.Tag;
                uint value;
                // A row with no selection, a word index outside the array, or an option value that
                // is not a decimal unsigned number leaves its bits unchanged.
                if (comboValue.SelectedIndex < 0 || item.ConfigIndex < 0 || item.ConfigIndex >= words.Length
                    || !uint.TryParse(item.ConfigValueList[comboValue.SelectedIndex].Value, out value))
                {
                    continue;
                }
                // Bit b of the value goes to the chip's bit position for bit b of the item. For
                // example, Width 2 with value 2 clears the position for b=0 and sets the one for
                // b=1.
                for (int b = 0; b < item.Width; b++)
                {
                    int pos = Chip.GetConfigBitPosition(item, b);
                    if (pos < 0 || pos >= 32)
                    {
                        continue;
                    }
                    uint mask = (uint)1 << pos;
                    words[item.ConfigIndex] &= ~mask;
                    if (((value >> b) & 1) != 0)
                    {
                        words[item.ConfigIndex] |= mask;
                    }
                }
            }
            // The same array that is passed to the chip's ApplyConfigWords is returned, so any
            // change that call makes appears in the result.
            CurProject.CurChip.ApplyConfigWords(words);
            return words;
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 从配置字中取出配置项的值
        /// </summary>
        private static uint GetItemValue(ConfigWordItem item, uint[] words)
        {
            uint value = 0;
            // A null array, or an item whose word index lies outside it, reads as 0.
            if (words == null || item.ConfigIndex < 0 || item.ConfigIndex >= words.Length)
            {
                return value;
            }
            for (int b = 0; b < item.Width; b++)
            {
                int pos = Chip.GetConfigBitPosition(item, b);
                // This reverses GetConfigValues: a set bit at the item's position for b becomes
                // bit b of the result, and positions outside 0..31 read as 0.
                if (pos >= 0 && pos < 32 && ((words[item.ConfigIndex] >> pos) & 1) != 0)
                {
                    value |= (uint)1 << b;
                }
            }
            return value;
        }

        /// <summary>
        /// 值为value的选项下标;没有时取默认值的选项,都没有时为-1
        /// </summary>
        private static int FindValueIndex(ConfigWordItem item, uint value)
        {
            uint v;
            for (int i = 0; i < item.ConfigValueList.Count; i++)
            {
                // Values are compared as numbers, so "01" matches 1; options that do not parse are
                // passed over here.
                if (uint.TryParse(item.ConfigValueList[i].Value, out v) && v == value)
                {
                    return i;
                }
            }
            for (int i = 0; i < item.ConfigValueList.Count; i++)
            {
                // The default is matched as raw text, not as a number.
                if (item.ConfigValueList[i].Value == item.defaultValue)
                {
                    return i;
                }
            }
            return -1;
        }
        #endregion
    }
}
