/*
 * Lists the chip's special function registers in a grid of name, address, hex value and bit
 * breakdown. BuildRows makes one row per distinct read address and tags it with a RegRow holding
 * the read and write addresses plus bit positions. UpdateValues reads each value from
 * RamReader.Data and renders the bits through GetBitsText. Editing the value column ends in
 * gridReg_CellEndEdit, which writes through the write address while debugging and otherwise
 * restores the value read back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// 寄存器窗口：芯片的SFR列表，调试时显示当前值，改写值列写入芯片
    /// </summary>
    public class FormReg : FormDebugGrid
    {
        #region 成员
        private FormMain _mainForm;
        private DataGridView gridReg;
        private DataGridViewTextBoxColumn columnName;
        private DataGridViewTextBoxColumn columnAddr;
        private DataGridViewTextBoxColumn columnValue;
        private DataGridViewTextBoxColumn columnBits;

        /// <summary>
        /// 一行寄存器：读地址、写地址和各个位
        /// </summary>
        private class RegRow
        {
            public int ReadAddr;
            public int WriteAddr;
            /// <summary>
            /// Pairs of bit name and bit position within the byte, kept in the order the chip lists
            /// them; an empty list means the bits are shown as plain binary.
            /// </summary>
            public List<KeyValuePair<string, int>> Bits = new List<KeyValuePair<string, int>>();
        }
        #endregion

        #region 构造函数
        public FormReg(FormMain f, string title)
        {
            _mainForm = f;
            InitializeComponent();
            this.Text = title;
        }

        private void InitializeComponent()
        {
            this.gridReg = new DataGridView();
            this.columnName = new DataGridViewTextBoxColumn();
            this.columnAddr = new DataGridViewTextBoxColumn();
            this.columnValue = new DataGridViewTextBoxColumn();
            this.columnBits = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gridReg)).BeginInit();
            this.SuspendLayout();

            this.columnName.HeaderText = "名称";
            this.columnName.ReadOnly = true;
            this.columnName.Width = 90;
            this.columnAddr.HeaderText = "地址";
            this.columnAddr.ReadOnly = true;
            this.columnAddr.Width = 60;
            this.columnValue.HeaderText = "值";
            this.columnValue.Width = 50;
            this.columnBits.HeaderText = "位";
            this.columnBits.ReadOnly = true;
            this.columnBits.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            this.gridReg.Columns.AddRange(new DataGridViewColumn[] { this.columnName, this.columnAddr, this.columnValue, this.columnBits });
            this.gridReg.Dock = DockStyle.Fill;
            this.gridReg.AllowUserToAddRows = false;
            this.gridReg.AllowUserToDeleteRows = false;
            this.gridReg.AllowUserToResizeRows = false;
            this.gridReg.RowHeadersVisible = false;
            this.gridReg.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.gridReg.MultiSelect = false;
            this.gridReg.BackgroundColor = SystemColors.Window;
            this.gridReg.Font = new Font(FontFamily.GenericMonospace, 9F);
            this.gridReg.CellEndEdit += new DataGridViewCellEventHandler(gridReg_CellEndEdit);
            SetEditGrid(this.gridReg);

            this.ClientSize = new Size(400, 400);
            this.Controls.Add(this.gridReg);
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.gridReg)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 按芯片的SfrInfoList生成行（同一读地址只列一次）
        /// </summary>
        protected override void BuildRows()
        {
            gridReg.Rows.Clear();
            Project prj = _mainForm.PrjManager.CurProject;
            if (prj == null || prj.CurChip == null)
            {
                return;
            }
            // HashSet.Add returns false for a read address already seen, so the first register at
            // that address wins across all SfrInfoList entries.
            HashSet<int> listed = new HashSet<int>();
            foreach (var sfrInfo in prj.CurChip.SfrInfoList)
            {
                foreach (var sfr in sfrInfo.Sfrs)
                {
                    if (!listed.Add(sfr.ReadAddr))
                    {
                        continue;
                    }
                    RegRow reg = new RegRow() { ReadAddr = sfr.ReadAddr, WriteAddr = sfr.WriteAddr };
                    foreach (var bit in sfr.Bits)
                    {
                        reg.Bits.Add(new KeyValuePair<string, int>(bit.Name, bit.Addr));
                    }
                    // The address column shows sfr.Addr, which need not match the read or write
                    // address kept in the tag. Value and bits start empty until UpdateValues fills
                    // them.
                    int index = gridReg.Rows.Add(sfr.Name, string.Format("0x{0:X2}", sfr.Addr), "", "");
                    gridReg.Rows[index].Tag = reg;
                }
            }
            gridReg.ClearSelection();
            UpdateValues();
        }

        /// <summary>
        /// 从调试器读回的数据刷新值和位
        /// </summary>
        protected override void UpdateValues()
        {
            if (_debuger == null || _debuger.RamReader == null)
            {
                return;
            }
            byte[] data = _debuger.RamReader.Data;
            foreach (DataGridViewRow row in gridReg.Rows)
            {
                RegRow reg = row.Tag as RegRow;
                // Rows without a tag, or with a read address outside the buffer, are left as they
                // are.
                if (reg == null || reg.ReadAddr < 0 || reg.ReadAddr >= data.Length)
                {
                    continue;
                }
                //正在编辑的单元不刷新
                if (gridReg.IsCurrentCellInEditMode && gridReg.CurrentCell.RowIndex == row.Index)
                {
                    continue;
                }
                byte value = data[reg.ReadAddr];
                SetCellText(row.Cells[columnValue.Index], value.ToString("X2"));
                SetCellText(row.Cells[columnBits.Index], GetBitsText(reg, value));
            }
        }

        private static void SetCellText(DataGridViewCell cell, string text)
        {
            // Assigns only when the text changed, avoiding needless updates on each refresh.
            if (!text.Equals(cell.Value))
            {
                cell.Value = text;
            }
        }

        /// <summary>
        /// 位显示：有位定义时为“名称=值”，否则为8位二进制
        /// </summary>
        private static string GetBitsText(RegRow reg, byte value)
        {
            if (reg.Bits.Count == 0)
            {
                // Example: 0x05 becomes 00000101.
                return Convert.ToString(value, 2).PadLeft(8, '0');
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < reg.Bits.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(' ');
                }
                // Shifts the value right by the bit position and keeps the low bit; with value
                // 0x05 and bits X at 0 and Y at 1, the text is X=1 Y=0.
                sb.AppendFormat("{0}={1}", reg.Bits[i].Key, (value >> reg.Bits[i].Value) & 1);
            }
            return sb.ToString();
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 改写了值：调试中写入芯片，否则恢复原值
        /// </summary>
        private void gridReg_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Only the value column is editable; the other columns are read-only.
            if (e.RowIndex < 0 || e.ColumnIndex != columnValue.Index)
            {
                return;
            }
            DataGridViewRow row = gridReg.Rows[e.RowIndex];
            RegRow reg = row.Tag as RegRow;
            try
            {
                byte value;
                string text = Convert.ToString(row.Cells[e.ColumnIndex].Value);
                if (reg != null && _debuger != null && _debuger.Debugging && text != _editStartText
                    && TryParseHexByte(text, out value))
                {
                    // After writing, value and bits are redrawn from the parsed byte rather than
                    // read back from the chip.
                    _debuger.RamReader.WriteRam(reg.WriteAddr, value);
                    row.Cells[e.ColumnIndex].Value = value.ToString("X2");
                    row.Cells[columnBits.Index].Value = GetBitsText(reg, value);
                    return;
                }
            }
            catch (Exception ex)
            {
                // A WriteRam that throws is logged and reported, then execution falls through to
                // the restore below.
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            //没有写入：恢复为读回的值
            row.Cells[e.ColumnIndex].Value = "";
            // The value cell was cleared just above, so this refill shows the value read back;
            // with no RamReader it stays empty.
            UpdateValues();
        }
        #endregion
    }
}
