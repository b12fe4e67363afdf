/*
 * Sets up WinForms rendering, creates the single FormMain and stores it in mainForm before
 * starting the message loop; Project reads mainForm to find open editors and to marshal calls onto
 * the UI thread.
 */
using System;
using System.Windows.Forms;

namespace IDE
{
    static class Program
    {
        /// <summary>
        /// 主窗体
        /// </summary>
        public static FormMain mainForm;
        /// <summary>
        /// 当前是否在反汇编窗口中调试
        /// </summary>
        public static bool IsDisassemblyDebuger;

        /// <summary>
        /// 应用程序的主入口点
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created; WinForms throws InvalidOperationException if
            // it is called afterwards.
            Application.SetCompatibleTextRenderingDefault(false);
            mainForm = new FormMain();
            Application.Run(mainForm);
        }
    }
}
