/*
 * Reads one INI value in managed code. GetPrivateProfileString takes the raw value from
 * ReadProfileString, falls back to def, then truncates the result into retVal. ReadProfileString
 * decodes the lines with the encoding FileEncodingAnalyzer picks and scans them top to bottom,
 * tracking whether the current section matches.
 */
using System;
using System.IO;
using System.Text;

namespace IDE
{
    /// <summary>
    /// Windows API的托管实现 (kernel32在Mono下不存在)
    /// </summary>
    public static class Win32API
    {
        #region INI
        /// <summary>
        /// 同kernel32的GetPrivateProfileString: 读取INI文件[section]中key的值。
        /// 节名和键名不区分大小写,值两端的空白和成对的引号被去掉;
        /// 文件、节或键不存在时返回def。retVal被改写为结果(最多size-1个字符),返回结果的长度。
        /// </summary>
        public static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            // Null covers a null argument, a missing file, section or key, and a read failure that
            // has already been reported through IDEGlobal.ErrorOutput.
            string value = ReadProfileString(section, key, filePath);
            if (value == null)
            {
                value = (def != null) ? def : "";
            }
            // If size is zero or less, retVal is left untouched and 0 is returned, even when a
            // value was found.
            if (size <= 0)
            {
                return 0;
            }
            // One place is kept back, so with size 5 the value "abcdefg" becomes "abcd" and 4 is
            // returned.
            if (value.Length > size - 1)
            {
                value = value.Substring(0, size - 1);
            }
            retVal.Length = 0;
            retVal.Append(value);
            return value.Length;
        }

        /// <summary>
        /// 取第一个匹配节中第一个匹配键的值,未找到返回null
        /// </summary>
        private static string ReadProfileString(string section, string key, string filePath)
        {
            if (section == null || key == null || filePath == null || !File.Exists(filePath))
            {
                return null;
            }
            string[] lines;
            try
            {
                lines = File.ReadAllLines(filePath, FileEncodingAnalyzer.GetEncoding(filePath));
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message);
                return null;
            }

            bool inSection = false;
            bool sectionFound = false;
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                // Only a ';' at the start of a line marks a comment; a ';' later in the line stays
                // in the value.
                if (line.Length == 0 || line[0] == ';')
                {
                    continue;
                }
                //节
                if (line[0] == '[')
                {
                    // Only the first section with this name is read, as Windows does.
                    if (sectionFound)
                    {
                        break;
                    }
                    int end = line.IndexOf(']');
                    // A header without ']' takes everything after '['. Text after ']' is ignored,
                    // so "[Main] x" names Main.
                    string name = (end > 0) ? line.Substring(1, end - 1) : line.Substring(1);
                    // Any later header turns inSection off. Keys placed before any header are
                    // never matched.
                    inSection = string.Equals(name.Trim(), section.Trim(), StringComparison.OrdinalIgnoreCase);
                    sectionFound = inSection;
                    continue;
                }
                if (!inSection)
                {
                    continue;
                }
                //键=值
                int eq = line.IndexOf('=');
                // The line is split at its first '=', so a value may itself contain '='.
                if (eq < 0)
                {
                    continue;
                }
                if (string.Equals(line.Substring(0, eq).Trim(), key.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    string value = line.Substring(eq + 1).Trim();
                    // Only a matching pair of quotes is removed: 'x' gives x, while 'x and a lone
                    // quote stay as they are.
                    if (value.Length >= 2
                        && (value[0] == '"' || value[0] == '\'')
                        && value[value.Length - 1] == value[0])
                    {
                        value = value.Substring(1, value.Length - 2);
                    }
                    return value;
                }
            }
            return null;
        }
        #endregion
    }
}
