// Stands in for the source-level debuggers of the outside DebugService library (DebugerAsm, DebugerPicc, DebugerSn8c):
// source lines and code addresses are mapped through the symbol table the compiler wrote.
using DebugSymbols;

namespace DebugService
{
    public class DebugerAsm : DebugerBase
    {
        public SymbolManager Symbols { get; set; }

        protected override bool GetLineAddress(string filePath, int line, out uint addr)
        {
            addr = 0;
            if (Symbols == null)
            {
                return false;
            }
            return Symbols.GetAddress(filePath, line, out addr);
        }

        protected override void ResolvePC(DebugUpdateValueEventArgs e)
        {
            string filePath;
            int line;
            if (Symbols != null && Symbols.GetSourceLine(e.PC, out filePath, out line))
            {
                e.FilePath = filePath;
                e.Line = line;
            }
        }
    }

    /// <summary>
    /// PICC C 语言调试
    /// </summary>
    public class DebugerPicc : DebugerAsm
    {
    }

    /// <summary>
    /// SN8 C 语言调试
    /// </summary>
    public class DebugerSn8c : DebugerAsm
    {
    }
}
