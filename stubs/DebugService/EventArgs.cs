// Stands in for the event argument and instruction pattern types of the outside DebugService library.
using System;

namespace DebugService
{
    /// <summary>
    /// 调试停下后的 PC 及其源代码位置 (FilePath 为 null 表示没有对应的源代码行)
    /// </summary>
    public class DebugUpdateValueEventArgs : EventArgs
    {
        public uint PC { get; set; }
        public string FilePath { get; set; }
        public int Line { get; set; }
    }

    /// <summary>
    /// 处理器运行状态
    /// </summary>
    public class ProcessorStateEventArgs : EventArgs
    {
        public bool Running { get; set; }
    }

    /// <summary>
    /// 指令模式: (word &amp; MaskValue) == Value 时匹配
    /// </summary>
    public class InstItem
    {
        public int Value { get; set; }
        public int MaskValue { get; set; }

        internal bool Match(int word)
        {
            return (word & MaskValue) == Value;
        }
    }
}
