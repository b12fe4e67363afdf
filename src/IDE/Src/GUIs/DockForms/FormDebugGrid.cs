/*
 * Shared base for the debug data windows. A subclass calls SetEditGrid once for its editable grid
 * and overrides BuildRows and UpdateValues. OnNewDebuger moves the OnUpdateValue subscription to
 * the new debugger and then rebuilds the rows. Refresh requests can come from the debugger on
 * another thread, so they are posted to the UI thread, and becoming visible also triggers a
 * refresh. The text captured when editing starts lets subclasses tell whether a cell really
 * changed, and the hex parsers turn typed text into values.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// 调试数据窗口（RAM、寄存器、Watch、EEPROM）的公共部分：调试器读回数值后刷新，
    /// 可编辑表格记下开始编辑时的文字、回车结束编辑，以及十六进制数的解析
    /// </summary>
    public class FormDebugGrid : Form
    {
        #region 成员
        /// <summary>
        /// Null until the first OnNewDebuger call, and OnNewDebuger may set it back to null, so
        /// UpdateValues overrides can run without a debugger.
        /// </summary>
        protected AbstractDebuger _debuger;
        /// <summary>
        /// 开始编辑时单元的文字，结束编辑时没有改变就不写入
        /// </summary>
        protected string _editStartText;
        /// <summary>
        /// 可编辑的表格（回车时结束它的编辑）
        /// </summary>
        private DataGridView _editGrid;
        #endregion

        #region 构造函数
        public FormDebugGrid()
        {
            // Refreshing on show brings the window up to the debugger's latest values without
            // waiting for the next read.
            this.VisibleChanged += new EventHandler(FormDebugGrid_VisibleChanged);
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 新的调试器：重建表格，并在调试器读回数值后刷新
        /// </summary>
        public void OnNewDebuger(AbstractDebuger d)
        {
            // Unsubscribe from the old debugger first; without this, passing the same debugger
            // again would attach the handler twice and every read would refresh twice.
            if (_debuger != null)
            {
                _debuger.OnUpdateValue -= new EventHandler<EventArgs>(Debuger_OnUpdateValue);
            }
            _debuger = d;
            if (_debuger != null)
            {
                _debuger.OnUpdateValue += new EventHandler<EventArgs>(Debuger_OnUpdateValue);
            }
            // Runs even when d is null, so BuildRows overrides must cope with a null _debuger.
            BuildRows();
        }
        #endregion

        #region 子类实现
        /// <summary>
        /// 换了调试器：按芯片建表的窗口在这里重建表格，默认只刷新数值
        /// </summary>
        protected virtual void BuildRows()
        {
            // Windows whose rows do not depend on the chip keep this default and only refresh the
            // values.
            UpdateValues();
        }

        /// <summary>
        /// 从调试器读回的数据刷新表格
        /// </summary>
        protected virtual void UpdateValues()
        {
        }

        /// <summary>
        /// 调试器读回了数值：在界面线程刷新（窗口还没有句柄时不刷新）
        /// </summary>
        protected virtual void Debuger_OnUpdateValue(object sender, EventArgs e)
        {
            // Before the handle exists, InvokeRequired reports false and BeginInvoke would throw,
            // so the update is dropped here; the VisibleChanged refresh catches up when the window
            // is shown.
            if (!IsHandleCreated)
            {
                return;
            }
            if (InvokeRequired)
            {
                // BeginInvoke does not wait, so the debugger thread is not held up while the grid
                // redraws.
                BeginInvoke(new MethodInvoker(UpdateValues));
                return;
            }
            UpdateValues();
        }
        #endregion

        #region 表格编辑
        /// <summary>
        /// 可编辑的表格：开始编辑时记下单元的文字，回车结束编辑
        /// </summary>
        protected void SetEditGrid(DataGridView grid)
        {
            // Both handlers below reach the cell through this field rather than through sender, so
            // only the most recently set grid is served.
            _editGrid = grid;
            grid.CellBeginEdit += new DataGridViewCellCancelEventHandler(grid_CellBeginEdit);
            grid.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(grid_EditingControlShowing);
        }

        /// <summary>
        /// 解析十六进制数（可带0x前缀或h后缀）
        /// </summary>
        protected static bool TryParseHex(string s, out int value)
        {
            value = 0;
            if (s == null)
            {
                return false;
            }
            // Trimming comes first so that " 0x1F " still matches the prefix check.
            s = s.Trim();
            // Only one form is stripped: "0x1F" becomes "1F" (31) and "FFh" becomes "FF" (255),
            // but in "0xFFh" only the prefix goes, the h remains, and the parse fails.
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                s = s.Substring(2);
            }
            else if (s.EndsWith("h", StringComparison.OrdinalIgnoreCase))
            {
                s = s.Substring(0, s.Length - 1);
            }
            // HexNumber reads "FFFFFFFF" as -1, so the sign test rejects values above
            // int.MaxValue. An empty string fails the parse.
            return int.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value) && value >= 0;
        }

        /// <summary>
        /// 解析十六进制字节（可带0x前缀或h后缀）
        /// </summary>
        protected static bool TryParseHexByte(string s, out byte value)
        {
            int n;
            // "100" parses to 256, which is above byte.MaxValue, so the method returns false and
            // value is 0.
            bool ok = TryParseHex(s, out n) && n <= byte.MaxValue;
            value = ok ? (byte)n : (byte)0;
            return ok;
        }
        #endregion

        #region 事件处理
        private void FormDebugGrid_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                // Only becoming visible triggers a refresh; hiding the window does nothing.
                UpdateValues();
            }
        }

        private void grid_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Convert.ToString turns a null cell value into an empty string, so an empty cell's
            // start text is "" rather than null.
            _editStartText = Convert.ToString(_editGrid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value);
        }

        private void grid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // The grid reuses its editing control across edits, so removing the handler first
            // keeps exactly one KeyDown handler attached.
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
                // Committing the edit here stands in for the grid's own Enter handling. Handled
                // stops the text box from processing the key further.
                _editGrid.EndEdit();
                e.Handled = true;
            }
        }
        #endregion
    }
}
