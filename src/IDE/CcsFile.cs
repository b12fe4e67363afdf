/*
 * Turns a compiler-produced CCS text file into a full ROM image and an array of configuration-word
 * bytes for download. GetCode first fills every word with the erased value, then overwrites the
 * words named by CODE records. GetChipConfigword joins the CONFIG records in file order. Both
 * select lines through ReadRecords, which reads the file again on each call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace IDE
{
    /// <summary>
    /// 读取编译器生成的CCS文件。CCS是文本文件,每行一条记录,字和地址都是16进制:
    ///   CODE &lt;字地址&gt; &lt;字&gt; &lt;字&gt; ...   从字地址开始连续的程序字
    ///   CONFIG &lt;字&gt; &lt;字&gt; ...         配置字
    /// 其它行(如CHIP &lt;芯片名&gt;)不影响读取。字按低字节在前存入字节数组。
    /// </summary>
    public static class CcsFile
    {
        /// <summary>
        /// 擦除状态的程序字
        /// </summary>
        private const ushort ERASED_WORD = 0x3FFF;

        /// <summary>
        /// Item1:romSize个字的程序映像(romSize * 2字节,未写的字为0x3FFF);Item2:配置字字节
        /// </summary>
        public static Tuple<byte[], byte[]> GetCode(string ccsPath, int romSize)
        {
            // Two bytes per word, so romSize 1024 gives 2048 bytes; the erased word is stored as
            // FF 3F.
            byte[] code = new byte[romSize * 2];
            for (int i = 0; i < romSize; i++)
            {
                code[2 * i] = (byte)(ERASED_WORD & 0xFF);
                code[2 * i + 1] = (byte)(ERASED_WORD >> 8);
            }
            foreach (string[] parts in ReadRecords(ccsPath, "CODE"))
            {
                // A record "CODE 0010 2801 3000" writes 01 28 at bytes 0x20-0x21 and 00 30 at
                // bytes 0x22-0x23, with addr advancing one word per value.
                int addr = int.Parse(parts[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                for (int j = 2; j < parts.Length; j++, addr++)
                {
                    // Any word past the last ROM word stops the whole read instead of being
                    // dropped.
                    if (addr >= romSize)
                    {
                        throw new Exception(string.Format("CCS文件的程序超出ROM大小:{0:X4}", addr));
                    }
                    // A non-hex field or a value above FFFF makes Parse throw, which also stops
                    // the read.
                    ushort word = ushort.Parse(parts[j], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    code[2 * addr] = (byte)(word & 0xFF);
                    code[2 * addr + 1] = (byte)(word >> 8);
                }
            }
            return new Tuple<byte[], byte[]>(code, GetChipConfigword(ccsPath));
        }

        /// <summary>
        /// 配置字,每个字2字节,低字节在前
        /// </summary>
        public static byte[] GetChipConfigword(string ccsPath)
        {
            List<byte> config = new List<byte>();
            foreach (string[] parts in ReadRecords(ccsPath, "CONFIG"))
            {
                for (int j = 1; j < parts.Length; j++)
                {
                    ushort word = ushort.Parse(parts[j], NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                    config.Add((byte)(word & 0xFF));
                    config.Add((byte)(word >> 8));
                }
            }
            return config.ToArray();
        }

        private static List<string[]> ReadRecords(string ccsPath, string kind)
        {
            List<string[]> records = new List<string[]>();
            foreach (string line in File.ReadAllLines(ccsPath))
            {
                string[] parts = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // The record kind is compared case-insensitively, and blank lines split into no
                // parts and are skipped.
                if (parts.Length > 0 && parts[0].ToUpper() == kind)
                {
                    records.Add(parts);
                }
            }
            return records;
        }
    }
}
