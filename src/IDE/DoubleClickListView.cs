/*
 * A double-buffered ListView that raises OnMouseLeftDown on every mouse-down, whatever the button.
 * It raises OnHideCombobox before each scroll or wheel message reaches the base list.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace IDE
{
    public class DoubleClickListView:ListView
    {
        public event EventHandler<MouseEventArgs> OnMouseLeftDown;
        public event EventHandler OnHideCombobox;
        public DoubleClickListView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.EnableNotifyMessage, true);
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (OnMouseLeftDown != null)
            {
                OnMouseLeftDown(this, e);
            }
        }
        protected override void WndProc(ref Message m)
        {
            // 0x114, 0x115 and 0x20A are the Win32 horizontal scroll, vertical scroll and mouse
            // wheel messages.
            if (m.Msg == 0x114 || m.Msg == 0x115 || m.Msg == 0x20A)
            {
                if (OnHideCombobox != null)
                {
                    OnHideCombobox(this, new EventArgs());
                }
            }

            base.WndProc(ref m);
        }
        #region 滚动条 
        /// <summary>
        /// user32 ShowScrollBar shows or hides a window's scroll bar; iBar selects the bar and a
        /// nonzero bShow shows it.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int ShowScrollBar(IntPtr hWnd, int iBar, int bShow);
        #endregion
    }
}
