/*
 * Lets the user type addresses and shows the byte at each one from RamReader.Data, with a trailing
 * new row for adding addresses. UpdateValues refreshes every committed row that is not being
 * edited through UpdateRow. gridWatch_CellEndEdit reformats a typed address, or, for an edited
 * value, writes the byte to that same address while debugging. Either way it then refreshes the
 * row.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// Watch窗口：用户输入要观察的地址（十六进制），调试时显示当前值，改写值即写入芯片
    /// </summary>
    public class FormWatch : FormDebugGrid
    {
        #region 成员
        private DataGridView gridWatch;
        private DataGridViewTextBoxColumn columnAddr;
        private DataGridViewTextBoxColumn columnValue;
        #endregion

        #region 构造函数
        public FormWatch(FormMain f, string title)
        {
            InitializeComponent();
            this.Text = title;
        }

        private void InitializeComponent()
        {
            this.gridWatch = new DataGridView();
            this.columnAddr = new DataGridViewTextBoxColumn();
            this.columnValue = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.gridWatch)).BeginInit();
            this.SuspendLayout();

            this.columnAddr.HeaderText = "地址(Hex)";
            this.columnAddr.Width = 90;
            this.columnValue.HeaderText = "值(Hex)";
            this.columnValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

            this.gridWatch.Columns.AddRange(new DataGridViewColumn[] { this.columnAddr, this.columnValue });
            this.gridWatch.Dock = DockStyle.Fill;
            //最后一行用来输入新的地址，Delete键删除选中的行
            this.gridWatch.AllowUserToAddRows = true;
            this.gridWatch.AllowUserToDeleteRows = true;
            this.gridWatch.AllowUserToResizeRows = false;
            this.gridWatch.RowHeadersWidth = 24;
            this.gridWatch.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.gridWatch.BackgroundColor = SystemColors.Window;
            this.gridWatch.Font = new Font(FontFamily.GenericMonospace, 9F);
            this.gridWatch.CellEndEdit += new DataGridViewCellEventHandler(gridWatch_CellEndEdit);
            SetEditGrid(this.gridWatch);

            this.ClientSize = new Size(400, 200);
            this.Controls.Add(this.gridWatch);
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.gridWatch)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 刷新每个有效地址的值
        /// </summary>
        protected override void UpdateValues()
        {
            foreach (DataGridViewRow row in gridWatch.Rows)
            {
                // Skips the blank new-entry row and the row whose cell is being edited.
                if (!row.IsNewRow && !(gridWatch.IsCurrentCellInEditMode && gridWatch.CurrentCell.RowIndex == row.Index))
                {
                    UpdateRow(row);
                }
            }
        }

        private void UpdateRow(DataGridViewRow row)
        {
            string hex = "";
            int addr;
            // Unparsable address text and addresses past the end of the buffer both show the
            // invalid-address text; a valid address with no RamReader shows an empty value.
            if (!TryParseHex(Convert.ToString(row.Cells[columnAddr.Index].Value), out addr))
            {
                hex = "地址无效";
            }
            else if (_debuger != null && _debuger.RamReader != null)
            {
                byte[] data = _debuger.RamReader.Data;
                if (addr < data.Length)
                {
                    hex = data[addr].ToString("X2");
                }
                else
                {
                    hex = "地址无效";
                }
            }
            if (!hex.Equals(row.Cells[columnValue.Index].Value))
            {
                row.Cells[columnValue.Index].Value = hex;
            }
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 输入了地址：规范显示并刷新值；改写了值：调试中写入芯片
        /// </summary>
        private void gridWatch_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            if (gridWatch.Rows[e.RowIndex].IsNewRow)
            {
                //Mono在CellEndEdit之后才把新行的输入提交为一行：提交后再处理输入的地址
                BeginInvoke(new MethodInvoker(() =>
                {
                    // Runs after the pending input is committed and re-enters this handler only if
                    // that row still exists and is now a real row; otherwise nothing happens.
                    if (e.RowIndex < gridWatch.Rows.Count && !gridWatch.Rows[e.RowIndex].IsNewRow)
                    {
                        gridWatch_CellEndEdit(sender, e);
                    }
                }));
                return;
            }
            DataGridViewRow row = gridWatch.Rows[e.RowIndex];
            int addr;
            bool addrValid = TryParseHex(Convert.ToString(row.Cells[columnAddr.Index].Value), out addr);
            if (e.ColumnIndex == columnAddr.Index)
            {
                if (addrValid)
                {
                    // A parsed address of 31 is shown as 0x001F, always four hex digits.
                    row.Cells[columnAddr.Index].Value = string.Format("0x{0:X4}", addr);
                }
            }
            else if (e.ColumnIndex == columnValue.Index && addrValid
                && Convert.ToString(row.Cells[columnValue.Index].Value) != _editStartText)
            {
                // The value is written to the typed address itself; a value edit with an invalid
                // address or unchanged text skips writing.
                try
                {
                    byte value;
                    if (_debuger != null && _debuger.Debugging
                        && TryParseHexByte(Convert.ToString(row.Cells[columnValue.Index].Value), out value))
                    {
                        _debuger.RamReader.WriteRam(addr, value);
                    }
                }
                catch (Exception ex)
                {
                    IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                    MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            // Runs on every path, so after a write or a rejected value the cell shows the byte
            // read back rather than the typed text.
            UpdateRow(row);
        }
        #endregion
    }
}
