// Stands in for Breakpoint of the outside DebugSymbols library.
namespace DebugSymbols
{
    /// <summary>
    /// 断点: 源文件 (或反汇编) 行
    /// </summary>
    public class Breakpoint
    {
        public string FilePath { get; set; }
        public int Line { get; set; }           // 从 1 开始
    }
}
