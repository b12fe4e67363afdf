/*
 * Guesses a text file's encoding from its raw bytes in a fixed order. A byte-order mark is checked
 * first, then pure 7-bit data, then strict UTF-8 validation, then the byte layout of GBK. If none
 * of these match, the result falls back to UTF-8.
 */
using System;
using System.IO;
using System.Text;

namespace IDE
{
    /// <summary>
    /// 判断文本文件的编码
    /// </summary>
    public static class FileEncodingAnalyzer
    {
        /// <summary>
        /// 返回文件的编码。调用者按引用比较结果,因此返回的是共享实例:
        /// 带BOM - Encoding.UTF8/Unicode/BigEndianUnicode;只有7位字符 - Encoding.ASCII;
        /// 合法UTF-8 - Encoding.UTF8;合法GBK - Encoding.GetEncoding("GBK");其它 - Encoding.UTF8。
        /// </summary>
        public static Encoding GetEncoding(string path)
        {
            byte[] data = File.ReadAllBytes(path);

            //BOM
            if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
            {
                return Encoding.UTF8;
            }
            if (data.Length >= 2 && data[0] == 0xFF && data[1] == 0xFE)
            {
                return Encoding.Unicode;
            }
            if (data.Length >= 2 && data[0] == 0xFE && data[1] == 0xFF)
            {
                return Encoding.BigEndianUnicode;
            }

            // ASCII is tested before UTF-8 because pure 7-bit data is valid UTF-8 too; an empty
            // file also ends up here as ASCII.
            if (IsAscii(data))
            {
                return Encoding.ASCII;
            }
            if (IsUtf8(data))
            {
                return Encoding.UTF8;
            }
            // Reached only when the bytes are not valid UTF-8.
            if (IsGbk(data))
            {
                return Encoding.GetEncoding("GBK");
            }
            return Encoding.UTF8;
        }

        private static bool IsAscii(byte[] data)
        {
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] >= 0x80)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 合法的UTF-8序列 (不允许过长编码和代理区)
        /// </summary>
        private static bool IsUtf8(byte[] data)
        {
            int i = 0;
            while (i < data.Length)
            {
                byte b = data[i];
                int n;
                int min;
                // The lead byte sets n continuation bytes and the smallest code point allowed;
                // leads C0, C1 and F5-FF can only begin overlong or out-of-range forms and are
                // rejected at once.
                if (b < 0x80) { i++; continue; }
                else if (b >= 0xC2 && b <= 0xDF) { n = 1; min = 0x80; }
                else if (b >= 0xE0 && b <= 0xEF) { n = 2; min = 0x800; }
                else if (b >= 0xF0 && b <= 0xF4) { n = 3; min = 0x10000; }
                else return false;

                //序列不完整
                if (i + n >= data.Length)
                {
                    return false;
                }
                // 0x3F >> n keeps the lead byte's payload bits: 0x1F, 0x0F or 0x07 for n = 1, 2,
                // 3. For E4 B8 AD this gives 4, then 0x138, then 0x4E2D.
                int cp = b & (0x3F >> n);
                for (int k = 1; k <= n; k++)
                {
                    byte c = data[i + k];
                    if ((c & 0xC0) != 0x80)
                    {
                        return false;
                    }
                    cp = (cp << 6) | (c & 0x3F);
                }
                // Rejects overlong forms such as E0 80 80 (cp 0 < 0x800), values past U+10FFFF and
                // UTF-16 surrogate code points.
                if (cp < min || cp > 0x10FFFF || (cp >= 0xD800 && cp <= 0xDFFF))
                {
                    return false;
                }
                i += n + 1;
            }
            return true;
        }

        /// <summary>
        /// 合法的GBK序列: 单字节0x00-0x80,双字节首字节0x81-0xFE,尾字节0x40-0xFE(除0x7F)
        /// </summary>
        private static bool IsGbk(byte[] data)
        {
            int i = 0;
            while (i < data.Length)
            {
                byte b = data[i];
                if (b <= 0x80)
                {
                    i++;
                    continue;
                }
                // A lead byte at the very end has no trail byte, so the data is rejected.
                if (b == 0xFF || i + 1 >= data.Length)
                {
                    return false;
                }
                byte c = data[i + 1];
                if (c < 0x40 || c == 0x7F || c == 0xFF)
                {
                    return false;
                }
                // The trail byte is only range-checked; each pair is skipped as a unit.
                i += 2;
            }
            return true;
        }
    }
}
