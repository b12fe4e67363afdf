/*
 * Provides static helpers shared by the IDE. Log lines with a level go to Trace and are appended
 * to ide.log next to the executable, under a lock so concurrent callers write whole lines. The
 * product name and version are read from the executing assembly. The rest are a byte checksum,
 * zero-terminated ASCII decoding and a folder picker for a text box.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace IDE
{
    /// <summary>
    /// IDE全局函数: 日志输出、版本信息、校验和等
    /// </summary>
    public static class IDEGlobal
    {
        /// <summary>
        /// Guards only the file append; the Trace copy of each line is written before the lock is
        /// taken.
        /// </summary>
        private static readonly object _logLock = new object();

        /// <summary>
        /// 设备EEPROM是否可读 (下载前检测EEPROM时设置)
        /// </summary>
        public static bool DeviceEepromValid { get; set; }

        #region 日志
        /// <summary>
        /// 日志文件: 程序目录下的ide.log
        /// </summary>
        private static string LogFilePath
        {
            get
            {
                return Application.StartupPath + "\\ide.log";
            }
        }

        public static void Log(string s)
        {
            WriteLine("LOG", s);
        }

        public static void DebugOutput(string s)
        {
            WriteLine("DEBUG", s);
        }

        public static void InfoOutput(string s)
        {
            WriteLine("INFO", s);
        }

        public static void ErrorOutput(string s)
        {
            WriteLine("ERROR", s);
        }

        /// <summary>
        /// 写一行到Trace和日志文件,日志文件写入失败时忽略
        /// </summary>
        private static void WriteLine(string level, string s)
        {
            // Each line is a timestamp with milliseconds, the level in square brackets, and then
            // the message text.
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, level, s);
            Trace.WriteLine(line);
            lock (_logLock)
            {
                try
                {
                    // Any failure to append, such as a locked file or an unwritable program
                    // folder, is swallowed, so a failed file write never reaches the caller and
                    // only the Trace copy remains.
                    File.AppendAllText(LogFilePath, line + Environment.NewLine, Encoding.UTF8);
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region 版本信息
        /// <summary>
        /// 产品名称 (程序集的AssemblyProduct),没有时为"IDE"
        /// </summary>
        public static string GetAppNameString()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            if (attributes.Length > 0)
            {
                string product = ((AssemblyProductAttribute)attributes[0]).Product;
                if (!string.IsNullOrEmpty(product))
                {
                    return product;
                }
            }
            return "IDE";
        }

        /// <summary>
        /// 程序集版本号,例如"1.0.0.0"
        /// </summary>
        public static string GetVersionString()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        #endregion

        /// <summary>
        /// 所有字节的累加和
        /// </summary>
        public static uint CalculateChksum(byte[] data)
        {
            uint sum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                // sum is a uint and the addition is unchecked by default, so the total wraps
                // modulo 2^32 instead of throwing; the bytes 0xFF and 0x01 give 256.
                sum += data[i];
            }
            return sum;
        }

        /// <summary>
        /// 字节数组转为ASCII字符串,遇到0结束
        /// </summary>
        public static string GetAsciiString(byte[] data)
        {
            // The first zero byte ends the text, and with no zero byte the whole array is used: a
            // 16-byte buffer whose first zero is at index 5 yields 5 characters. Bytes above 0x7F
            // decode as '?'.
            int length = Array.IndexOf(data, (byte)0);
            if (length < 0)
            {
                length = data.Length;
            }
            return Encoding.ASCII.GetString(data, 0, length);
        }

        /// <summary>
        /// 选择文件夹填入文本框（文本框中已有的文件夹作为起点）
        /// </summary>
        public static void BrowseFolder(TextBox box, string description)
        {
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.Description = description;
            // The current text is used as the starting folder only when it names an existing
            // directory; on Cancel the text box is left unchanged.
            if (Directory.Exists(box.Text))
            {
                dlg.SelectedPath = box.Text;
            }
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                box.Text = dlg.SelectedPath;
            }
        }
    }
}
