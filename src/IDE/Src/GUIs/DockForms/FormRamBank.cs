/*
 * Shows chip RAM as a hex grid with one address column and 16 byte columns. BuildRows groups the
 * chip's RAM ranges into 16-byte aligned rows and tags each byte cell with a RamCell holding its
 * read and write address. It then calls UpdateValues, which fills each cell from the debugger's
 * RamReader.Data buffer using the read address. Finishing an edit runs gridRam_CellEndEdit, which
 * writes through the write address while debugging and otherwise puts back the value read back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// RAM窗口：芯片RAM的十六进制表格，每行16个字节，调试时显示当前值，改写一个字节即写入芯片
    /// </summary>
    public class FormRamBank : FormDebugGrid
    {
        #region 成员
        /// <summary>
        /// Sets both the number of byte columns and the row alignment; the column loop, BuildRows
        /// and UpdateValues all rely on it.
        /// </summary>
        private const int BYTES_PER_ROW = 16;
        private FormMain _mainForm;
        private DataGridView gridRam;

        /// <summary>
        /// 一个字节单元的读地址和写地址
        /// </summary>
        private class RamCell
        {
            /// <summary>
            /// Index into RamReader.Data used for display; WriteAddr is the address passed to
            /// WriteRam, so the two can differ for the same cell.
            /// </summary>
            public int ReadAddr;
            public int WriteAddr;
        }
        #endregion

        #region 构造函数
        public FormRamBank(FormMain f, string title)
        {
            _mainForm = f;
            InitializeComponent();
            this.Text = title;
        }

        private void InitializeComponent()
        {
            this.gridRam = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.gridRam)).BeginInit();
            this.SuspendLayout();

            DataGridViewTextBoxColumn columnAddr = new DataGridViewTextBoxColumn();
            columnAddr.HeaderText = "地址";
            columnAddr.ReadOnly = true;
            columnAddr.Width = 44;
            columnAddr.DefaultCellStyle.BackColor = SystemColors.Control;
            this.gridRam.Columns.Add(columnAddr);
            for (int i = 0; i < BYTES_PER_ROW; i++)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.HeaderText = i.ToString("X");
                column.Width = 22;
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                this.gridRam.Columns.Add(column);
            }

            this.gridRam.Dock = DockStyle.Fill;
            this.gridRam.AllowUserToAddRows = false;
            this.gridRam.AllowUserToDeleteRows = false;
            this.gridRam.AllowUserToResizeRows = false;
            this.gridRam.AllowUserToResizeColumns = false;
            this.gridRam.RowHeadersVisible = false;
            this.gridRam.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.gridRam.MultiSelect = false;
            this.gridRam.BackgroundColor = SystemColors.Window;
            this.gridRam.Font = new Font(FontFamily.GenericMonospace, 9F);
            this.gridRam.CellEndEdit += new DataGridViewCellEventHandler(gridRam_CellEndEdit);
            SetEditGrid(this.gridRam);

            this.ClientSize = new Size(500, 400);
            this.Controls.Add(this.gridRam);
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.gridRam)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 按芯片RamInfoList的各段生成行，行首地址按16字节对齐，不属于任何段的单元为空且只读
        /// </summary>
        protected override void BuildRows()
        {
            gridRam.Rows.Clear();
            Project prj = _mainForm.PrjManager.CurProject;
            if (prj == null || prj.CurChip == null)
            {
                return;
            }
            // Keyed by row start address, so rows come out in ascending address order whatever the
            // order of RamInfoList. Each array has one slot per column, null where no range covers
            // that byte.
            SortedDictionary<int, RamCell[]> rows = new SortedDictionary<int, RamCell[]>();
            foreach (var ramInfo in prj.CurChip.RamInfoList)
            {
                foreach (var ram in ramInfo.Rams)
                {
                    for (int i = 0; i < ram.Size; i++)
                    {
                        int addr = ram.StartAddr + i;
                        // Example: address 0x23 gives row 0x20 and slot 3, which is shown in grid
                        // column 4 because column 0 holds the address.
                        int rowAddr = addr - addr % BYTES_PER_ROW;
                        RamCell[] cells;
                        if (!rows.TryGetValue(rowAddr, out cells))
                        {
                            cells = new RamCell[BYTES_PER_ROW];
                            rows.Add(rowAddr, cells);
                        }
                        // When ranges overlap, the first range listed keeps the cell and later
                        // ones do not replace it.
                        if (cells[addr % BYTES_PER_ROW] == null)
                        {
                            cells[addr % BYTES_PER_ROW] = new RamCell() { ReadAddr = ram.ReadStartAddr + i, WriteAddr = ram.WriteStartAddr + i };
                        }
                    }
                }
            }

            foreach (KeyValuePair<int, RamCell[]> pair in rows)
            {
                int index = gridRam.Rows.Add();
                DataGridViewRow row = gridRam.Rows[index];
                row.Cells[0].Value = pair.Key.ToString("X4");
                for (int i = 0; i < BYTES_PER_ROW; i++)
                {
                    DataGridViewCell cell = row.Cells[i + 1];
                    cell.Tag = pair.Value[i];
                    // Unmapped slots get no value, cannot be edited and are skipped by
                    // UpdateValues.
                    if (pair.Value[i] == null)
                    {
                        cell.ReadOnly = true;
                        cell.Style.BackColor = SystemColors.Control;
                    }
                }
            }
            gridRam.ClearSelection();
            UpdateValues();
        }

        /// <summary>
        /// 从调试器读回的数据刷新每个字节
        /// </summary>
        protected override void UpdateValues()
        {
            if (_debuger == null || _debuger.RamReader == null)
            {
                return;
            }
            byte[] data = _debuger.RamReader.Data;
            foreach (DataGridViewRow row in gridRam.Rows)
            {
                for (int i = 1; i <= BYTES_PER_ROW; i++)
                {
                    DataGridViewCell cell = row.Cells[i];
                    RamCell ram = cell.Tag as RamCell;
                    // Cells with no RamCell, or whose read address falls outside the read buffer,
                    // keep whatever they already show.
                    if (ram == null || ram.ReadAddr < 0 || ram.ReadAddr >= data.Length)
                    {
                        continue;
                    }
                    //正在编辑的单元不刷新
                    if (cell.IsInEditMode)
                    {
                        continue;
                    }
                    string text = data[ram.ReadAddr].ToString("X2");
                    // Assigning only on change avoids touching every cell on each refresh.
                    if (!text.Equals(cell.Value))
                    {
                        cell.Value = text;
                    }
                }
            }
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 改写了一个字节：调试中写入芯片，否则恢复原值
        /// </summary>
        private void gridRam_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Column 0 is the read-only address column.
            if (e.RowIndex < 0 || e.ColumnIndex < 1)
            {
                return;
            }
            DataGridViewCell cell = gridRam.Rows[e.RowIndex].Cells[e.ColumnIndex];
            RamCell ram = cell.Tag as RamCell;
            try
            {
                string s = Convert.ToString(cell.Value);
                byte value;
                // Writes only when the trimmed text differs from _editStartText and parses as a
                // hex byte; the cell then shows the parsed value as two digits.
                if (ram != null && _debuger != null && _debuger.Debugging && s.Trim() != _editStartText
                    && TryParseHexByte(s, out value))
                {
                    _debuger.RamReader.WriteRam(ram.WriteAddr, value);
                    cell.Value = value.ToString("X2");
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
            cell.Value = "";
            // The cell was cleared just above, so this refill shows the value read back; with no
            // RamReader the cell stays empty.
            UpdateValues();
        }
        #endregion
    }
}
