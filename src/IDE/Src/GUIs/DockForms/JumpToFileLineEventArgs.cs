using System;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// 输出窗口双击一行时的参数：行文本，以及能定位时的文件和行号
    /// </summary>
    public class JumpToFileLineEventArgs : EventArgs
    {
        /// <summary>
        /// 被双击的行的文本
        /// </summary>
        public string LineText { get; set; }
        /// <summary>
        /// 该行对应的文件，普通输出行为null（由主窗口再去解析LineText）
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// 该行对应的行号（从1开始）
        /// </summary>
        public int Line { get; set; }
    }
}
