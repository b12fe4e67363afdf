using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// RAM窗口：芯片RAM的十六进制表格，每行16个字节，调试时显示当前值，改写一个字节即写入芯片
    /// </summary>
    public class FormRamBank : Form
    {
        #region 成员
        private const int BYTES_PER_ROW = 16;
        private FormMain _mainForm;
        private AbstractDebuger _debuger;
        private DataGridView gridRam;
        /// <summary>
        /// 开始编辑时单元的文字，结束编辑时没有改变就不写入
        /// </summary>
        private string _editStartText;

        /// <summary>
        /// 一个字节单元的读地址和写地址
        /// </summary>
        private class RamCell
        {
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
            this.gridRam.CellBeginEdit += new DataGridViewCellCancelEventHandler(gridRam_CellBeginEdit);
            this.gridRam.CellEndEdit += new DataGridViewCellEventHandler(gridRam_CellEndEdit);
            this.gridRam.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(gridRam_EditingControlShowing);

            this.ClientSize = new Size(500, 400);
            this.Controls.Add(this.gridRam);
            this.ShowInTaskbar = false;
            this.VisibleChanged += new EventHandler(FormRamBank_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.gridRam)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 新的调试器：按当前项目的芯片重建表格，并在调试器读回数值后刷新
        /// </summary>
        public void OnNewDebuger(AbstractDebuger d)
        {
            if (_debuger != null)
            {
                _debuger.OnUpdateValue -= new EventHandler<EventArgs>(Debuger_OnUpdateValue);
            }
            _debuger = d;
            if (_debuger != null)
            {
                _debuger.OnUpdateValue += new EventHandler<EventArgs>(Debuger_OnUpdateValue);
            }
            BuildRows();
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 按芯片RamInfoList的各段生成行，行首地址按16字节对齐，不属于任何段的单元为空且只读
        /// </summary>
        private void BuildRows()
        {
            gridRam.Rows.Clear();
            Project prj = _mainForm.PrjManager.CurProject;
            if (prj == null || prj.CurChip == null)
            {
                return;
            }
            SortedDictionary<int, RamCell[]> rows = new SortedDictionary<int, RamCell[]>();
            foreach (var ramInfo in prj.CurChip.RamInfoList)
            {
                foreach (var ram in ramInfo.Rams)
                {
                    for (int i = 0; i < ram.Size; i++)
                    {
                        int addr = ram.StartAddr + i;
                        int rowAddr = addr - addr % BYTES_PER_ROW;
                        RamCell[] cells;
                        if (!rows.TryGetValue(rowAddr, out cells))
                        {
                            cells = new RamCell[BYTES_PER_ROW];
                            rows.Add(rowAddr, cells);
                        }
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
        private void UpdateValues()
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
                    if (!text.Equals(cell.Value))
                    {
                        cell.Value = text;
                    }
                }
            }
        }
        #endregion

        #region 事件处理
        private void Debuger_OnUpdateValue(object sender, EventArgs e)
        {
            if (!IsHandleCreated)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(UpdateValues));
                return;
            }
            UpdateValues();
        }

        private void FormRamBank_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                UpdateValues();
            }
        }

        private void gridRam_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            _editStartText = Convert.ToString(gridRam.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
        }

        private void gridRam_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            e.Control.KeyDown -= new KeyEventHandler(EditingControl_KeyDown);
            e.Control.KeyDown += new KeyEventHandler(EditingControl_KeyDown);
        }

        /// <summary>
        /// 回车结束编辑（Mono下编辑框不把回车交给表格）
        /// </summary>
        private void EditingControl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                gridRam.EndEdit();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 改写了一个字节：调试中写入芯片，否则恢复原值
        /// </summary>
        private void gridRam_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 1)
            {
                return;
            }
            DataGridViewCell cell = gridRam.Rows[e.RowIndex].Cells[e.ColumnIndex];
            RamCell ram = cell.Tag as RamCell;
            try
            {
                string s = Convert.ToString(cell.Value).Trim();
                bool changed = s != _editStartText;
                if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    s = s.Substring(2);
                }
                byte value;
                if (ram != null && _debuger != null && _debuger.Debugging && changed
                    && byte.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                {
                    _debuger.RamReader.WriteRam(ram.WriteAddr, value);
                    cell.Value = value.ToString("X2");
                    return;
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            //没有写入：恢复为读回的值
            cell.Value = "";
            UpdateValues();
        }
        #endregion
    }
}
