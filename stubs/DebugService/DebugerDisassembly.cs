// Stands in for the disassembly debuggers of the outside DebugService library (DebugerDisassembly,
// DebugerDisassemblySn8c): line n of the disassembly view is code address n-1.
using System.Collections.Generic;

namespace DebugService
{
    public class DebugerDisassembly : DebugerBase
    {
        /// <summary>
        /// 每个代码字一行, 到最后一个非擦除字为止: "0003  2803"
        /// </summary>
        public string[] GetDisassemblyLines()
        {
            int count = GetCodeWordCount();
            List<string> lines = new List<string>(count);
            for (int i = 0; i < count; i++)
            {
                lines.Add(string.Format("{0:X4}  {1:X4}", i, GetCodeWord((uint)i)));
            }
            return lines.ToArray();
        }

        protected override bool GetLineAddress(string filePath, int line, out uint addr)
        {
            addr = line > 0 ? (uint)(line - 1) : 0;
            return line > 0;
        }

        protected override void ResolvePC(DebugUpdateValueEventArgs e)
        {
            e.FilePath = null;
            e.Line = (int)e.PC + 1;
        }
    }

    /// <summary>
    /// SN8 芯片的反汇编调试
    /// </summary>
    public class DebugerDisassemblySn8c : DebugerDisassembly
    {
    }
}
