/*
 * Shows EEPROM bytes in a grid with 16 bytes per row after a hex address column. The view size
 * follows the current project's chip: onProjectChanged resets the view when the size differs. On
 * each debugger update, the chip's EEPROM range is copied out of the reader's buffer, but only
 * when the active read command list includes the EEPROM read. UpdateView and ResetEEView post
 * themselves to the UI thread, so the debugger thread can call them. EEdat holds the latest bytes,
 * or null after a reset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DebugService;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// EEPROM窗口：EEPROM数据的十六进制表格，每行16个字节
    /// </summary>
    public class FormEEPROM : FormDebugGrid
    {
        #region 成员
        private const int BYTES_PER_ROW = 16;
        private FormMain _mainForm;
        private DataGridView gridEeprom;
        /// <summary>
        /// 当前显示的数据
        /// </summary>
        private uint[] _data = new uint[0];
        #endregion

        #region 属性
        /// <summary>
        /// 最近一次读到的EEPROM数据（字节），还没有读过时为null
        /// </summary>
        public byte[] EEdat { get; private set; }
        #endregion

        #region 构造函数
        public FormEEPROM(FormMain f)
        {
            _mainForm = f;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.gridEeprom = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.gridEeprom)).BeginInit();
            this.SuspendLayout();

            DataGridViewTextBoxColumn columnAddr = new DataGridViewTextBoxColumn();
            columnAddr.HeaderText = "地址";
            columnAddr.Width = 44;
            columnAddr.DefaultCellStyle.BackColor = SystemColors.Control;
            this.gridEeprom.Columns.Add(columnAddr);
            for (int i = 0; i < BYTES_PER_ROW; i++)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.HeaderText = i.ToString("X");
                column.Width = 22;
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                this.gridEeprom.Columns.Add(column);
            }

            this.gridEeprom.Dock = DockStyle.Fill;
            this.gridEeprom.ReadOnly = true;
            this.gridEeprom.AllowUserToAddRows = false;
            this.gridEeprom.AllowUserToDeleteRows = false;
            this.gridEeprom.AllowUserToResizeRows = false;
            this.gridEeprom.AllowUserToResizeColumns = false;
            this.gridEeprom.RowHeadersVisible = false;
            this.gridEeprom.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.gridEeprom.BackgroundColor = SystemColors.Window;
            this.gridEeprom.Font = new Font(FontFamily.GenericMonospace, 9F);

            this.Text = "EEPROM窗口";
            this.ClientSize = new Size(500, 200);
            this.Controls.Add(this.gridEeprom);
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.gridEeprom)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 显示读到的EEPROM数据，同时更新EEdat
        /// </summary>
        public void UpdateView(uint[] data)
        {
            if (InvokeRequired)
            {
                // The array is wrapped in object[] so that BeginInvoke passes it as one argument
                // instead of spreading it as the params list.
                BeginInvoke(new Action<uint[]>(UpdateView), new object[] { data });
                return;
            }
            _data = data ?? new uint[0];
            byte[] bytes = new byte[_data.Length];
            for (int i = 0; i < _data.Length; i++)
            {
                // The cast keeps the low 8 bits, so 0x1A5 is shown as A5.
                bytes[i] = (byte)_data[i];
            }
            EEdat = bytes;
            ResizeGrid(_data.Length);
            for (int i = 0; i < _data.Length; i++)
            {
                // Byte i goes to row i/16, column i%16+1, because column 0 holds the address; for
                // example, byte 35 lands in row 2, column 4.
                DataGridViewCell cell = gridEeprom.Rows[i / BYTES_PER_ROW].Cells[i % BYTES_PER_ROW + 1];
                string text = bytes[i].ToString("X2");
                // Only cells whose text differs are written, so unchanged cells are left as they
                // are on every read.
                if (!text.Equals(cell.Value))
                {
                    cell.Value = text;
                }
            }
        }

        /// <summary>
        /// 按新的大小清空视图（还没有读到数据）
        /// </summary>
        public void ResetEEView(int size)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int>(ResetEEView), size);
                return;
            }
            _data = new uint[size];
            EEdat = null;
            // Clearing first forces ResizeGrid to rebuild, which removes old byte values even when
            // the row count stays the same.
            gridEeprom.Rows.Clear();
            ResizeGrid(size);
        }

        /// <summary>
        /// 项目改变：视图大小跟随当前项目芯片的EEPROM（没有时为0）
        /// </summary>
        public void onProjectChanged(object sender, IDEFileActionEventArgs e)
        {
            ProjectManager manager = _mainForm.PrjManager;
            Project prj = manager.CurProject;
            //关闭最后一个项目时，事件发出时CurProject还没有清空
            if (manager.ProjectList.Count == 0)
            {
                prj = null;
            }
            int size = 0;
            if (prj != null && prj.CurChip != null && prj.CurChip.EEPROM != null)
            {
                size = prj.CurChip.EEPROM.Size;
            }
            // Switching between chips with the same EEPROM size keeps the bytes already shown.
            if (size != _data.Length)
            {
                ResetEEView(size);
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 行数跟随数据大小，每行首列为地址
        /// </summary>
        private void ResizeGrid(int size)
        {
            // Rounds up: 100 bytes need 7 rows, the last holding 4 bytes, and a size of 0 gives no
            // rows.
            int rows = (size + BYTES_PER_ROW - 1) / BYTES_PER_ROW;
            // Same row count: existing rows and their values are kept.
            if (gridEeprom.Rows.Count == rows)
            {
                return;
            }
            gridEeprom.Rows.Clear();
            for (int r = 0; r < rows; r++)
            {
                int index = gridEeprom.Rows.Add();
                // Offset of the row's first byte from the EEPROM start, so row 2 shows 0020.
                gridEeprom.Rows[index].Cells[0].Value = (r * BYTES_PER_ROW).ToString("X4");
            }
            gridEeprom.ClearSelection();
        }

        /// <summary>
        /// 读数命令里是否有读EEPROM的命令
        /// </summary>
        private bool ReadsEeprom()
        {
            // Called only after Debuger_OnUpdateValue has checked that _debuger is not null.
            if (_debuger.DebugerActuator == null || _debuger.DebugerActuator.ReadDataCommandList == null)
            {
                return false;
            }
            foreach (UsbCommand cmd in _debuger.DebugerActuator.ReadDataCommandList)
            {
                if (cmd.Id == Commands.CMD_ID_READ_EE)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 调试器读回了数值：读数命令中有读EEPROM时刷新（UpdateView自己转到界面线程）
        /// </summary>
        protected override void Debuger_OnUpdateValue(object sender, EventArgs e)
        {
            Project prj = _mainForm.PrjManager.CurProject;
            if (_debuger == null || _debuger.RamReader == null || !ReadsEeprom()
                || prj == null || prj.CurChip == null || prj.CurChip.EEPROM == null)
            {
                return;
            }
            // StartAddr is an index into the reader's Eeprom buffer.
            int start = prj.CurChip.EEPROM.StartAddr;
            uint[] data = new uint[prj.CurChip.EEPROM.Size];
            byte[] eeprom = _debuger.RamReader.Eeprom;
            // Copying stops at the buffer's end: with StartAddr 0x100, Size 256 and a buffer 0x180
            // long, 128 bytes are copied and the rest stay 0.
            for (int i = 0; i < data.Length && start + i < eeprom.Length; i++)
            {
                data[i] = eeprom[start + i];
            }
            // Called directly, since UpdateView posts itself to the UI thread.
            UpdateView(data);
        }
        #endregion
    }
}
