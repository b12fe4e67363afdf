// Stands in for the symbol managers of the outside DebugSymbols library (SymbolManager, SymbolManagerAsm/Picc/Sn8c).
// Reads the symbol file the compiler stand-in writes: one entry per line, "<address hex>\t<line>\t<full source path>".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace DebugSymbols
{
    public class SymbolManager
    {
        private class SymbolEntry
        {
            public uint Address;
            public int Line;
            public string FilePath;
            public string Key;          // 比较用的规范路径
        }

        private List<SymbolEntry> entries = new List<SymbolEntry>();   // 按地址排序

        /// <summary>
        /// 读取符号文件; 没有符号文件时符号表为空
        /// </summary>
        public void Load(string symFilePath)
        {
            entries = new List<SymbolEntry>();
            if (!File.Exists(symFilePath))
            {
                return;
            }
            foreach (string text in File.ReadAllLines(symFilePath))
            {
                string[] parts = text.Split('\t');
                if (parts.Length < 3)
                {
                    continue;
                }
                uint addr;
                int line;
                if (!uint.TryParse(parts[0].Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out addr) ||
                    !int.TryParse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out line))
                {
                    continue;
                }
                SymbolEntry entry = new SymbolEntry();
                entry.Address = addr;
                entry.Line = line;
                entry.FilePath = parts[2].Trim();
                entry.Key = NormalizePath(entry.FilePath);
                entries.Add(entry);
            }
            entries = entries.OrderBy(item => item.Address).ToList();
        }

        /// <summary>
        /// 源文件行 -> 该行最小的代码地址
        /// </summary>
        public bool GetAddress(string filePath, int line, out uint addr)
        {
            addr = 0;
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }
            string key = NormalizePath(filePath);
            foreach (SymbolEntry entry in entries)
            {
                if (entry.Line == line && string.Equals(entry.Key, key, StringComparison.OrdinalIgnoreCase))
                {
                    addr = entry.Address;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 代码地址 -> 源文件行 (地址所在的行: 不大于该地址的最后一项)
        /// </summary>
        public bool GetSourceLine(uint addr, out string filePath, out int line)
        {
            filePath = null;
            line = 0;
            SymbolEntry found = null;
            foreach (SymbolEntry entry in entries)
            {
                if (entry.Address > addr)
                {
                    break;
                }
                found = entry;
            }
            if (found == null)
            {
                return false;
            }
            filePath = found.FilePath;
            line = found.Line;
            return true;
        }

        private static string NormalizePath(string path)
        {
            if (Path.DirectorySeparatorChar == '/')
            {
                path = path.Replace('\\', '/');
            }
            return Path.GetFullPath(path);
        }
    }

    public class SymbolManagerAsm : SymbolManager
    {
    }

    public class SymbolManagerPicc : SymbolManager
    {
    }

    public class SymbolManagerSn8c : SymbolManager
    {
    }
}
