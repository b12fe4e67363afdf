/*
 * Answers firmware update queries from update_config.xml in the firmware folder beside the
 * executable, and reads firmware images from that folder and its newbin subfolder. Each lookup
 * loads the XML afresh with no external resolver and selects the first /configs/file element
 * matching a chip-name or a hex id together with a type. The version, min-version, addr, id and
 * chip-name values are read from that element's attributes. RBF versions are found through
 * checksums held on child elements of the rbf entry. Bin images are picked by a chip-ID prefix in
 * the file name, which also carries the start address and the version.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Globalization;

namespace IDE.Src
{
    public class FirmewareManager
    {

        public FirmewareManager()
        {
        }

        /// <summary>
        /// Returns the trimmed version attribute of the first entry for this chip name and type, or
        /// "" when no entry matches. A matching entry without a version attribute throws
        /// NullReferenceException.
        /// </summary>
        public string GetVersionString(string chipName, string type, string checkSum)
        {
            string file_path = Application.StartupPath + "\\firmware\\" + "update_config.xml";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file_path);
            string xpath = string.Format("/configs/file[@chip-name='{0}' and @type='{1}']", chipName, type);
            XmlNode node = doc.SelectSingleNode(xpath);
            if (null != node)
            {
                    return node.Attributes["version"].Value.Trim();
            }
            return "";
        }


        /// <summary>
        /// Same lookup keyed by id; the id is written as hex, as GetID reads it.
        /// </summary>
        public string GetVersionString(int id, string type, string checkSum)
        {
            string file_path = Application.StartupPath + "\\firmware\\" + "update_config.xml";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file_path);
            string xpath = string.Format("/configs/file[@id='{0:x2}' and @type='{1}']", id, type);
            XmlNode node = doc.SelectSingleNode(xpath);
            if (null != node)
            {
                    return node.Attributes["version"].Value.Trim();
            }
            return "";
        }
        /// <summary>
        /// Works like GetVersionString but reads min-version, which must exist on the matching
        /// entry.
        /// </summary>
        public string GetMinVersionString(string chipName, string type, string checkSum)
        {
            string file_path = Application.StartupPath + "\\firmware\\" + "update_config.xml";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file_path);
            string xpath = string.Format("/configs/file[@chip-name='{0}' and @type='{1}']", chipName, type);
            XmlNode node = doc.SelectSingleNode(xpath);
            if (null != node)
            {
                return node.Attributes["min-version"].Value.Trim();
            }
            return "";
        }

        /// <summary>
        /// Same as above, with the id written as hex.
        /// </summary>
        public string GetMinVersionString(int id, string type, string checkSum)
        {
            string file_path = Application.StartupPath + "\\firmware\\" + "update_config.xml";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file_path);
            string xpath = string.Format("/configs/file[@id='{0:x2}' and @type='{1}']", id, type);
            XmlNode node = doc.SelectSingleNode(xpath);
            if (null != node)
            {
                    return node.Attributes["min-version"].Value.Trim();
            }
            return "";
        }

        /// <summary>
        /// Walks the child nodes of the chip's rbf entry in order and returns the trimmed version
        /// of the first one whose checksum matches regardless of case. It returns "" when the entry
        /// or a matching child is missing. Every child node must carry checksum and version
        /// attributes, since a node without them throws.
        /// </summary>
        public string FindRbfVersionByChecksum(string chipName, string checkSum)
        {
            string file_path = Application.StartupPath + "\\firmware\\" + "update_config.xml";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file_path);
            string xpath = string.Format("/configs/file[@chip-name='{0}' and @type='{1}']", chipName, "rbf");
            XmlNode node = doc.SelectSingleNode(xpath);
            if (null != node)
            {
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    XmlNode sub_node = node.ChildNodes[i];
                    if (string.Compare(sub_node.Attributes["checksum"].Value.ToLower(), checkSum.ToLower(), true) == 0)
                    {
                        return sub_node.Attributes["version"].Value.Trim();
                    }
                }
                return "";
            }
            return "";
        }

        /// <summary>
        /// Runs the same checksum search, with the rbf entry chosen by a hex id written with at
        /// least two lowercase digits.
        /// </summary>
        public string FindRbfVersionByChecksum(int id, string checkSum)
        {
            string file_path = Application.StartupPath + "\\firmware\\" + "update_config.xml";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file_path);
            string xpath = string.Format("/configs/file[@id='{0:x2}' and @type='{1}']", id, "rbf");
            XmlNode node = doc.SelectSingleNode(xpath);
            if (null != node)
            {
                for (int i = 0; i < node.ChildNodes.Count; i++)
                {
                    XmlNode sub_node = node.ChildNodes[i];
                    if (string.Compare(sub_node.Attributes["checksum"].Value.ToLower(), checkSum.ToLower(), true) == 0)
                    {
                        return sub_node.Attributes["version"].Value.Trim();
                    }
                }
                return "";
            }
            return "";
        }
        //通过名称获取地址
        public uint GetAddr(string chipName, string type)
        {
            string file_path = Application.StartupPath + "\\firmware\\" + "update_config.xml";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file_path);
            string xpath = string.Format("/configs/file[@chip-name='{0}' and @type='{1}']", chipName, type);
            XmlNode node = doc.SelectSingleNode(xpath);
            // UInt32.MaxValue marks a missing entry. A present entry whose addr isn't plain hex
            // yields 0 instead, because TryParse writes zero on failure. HexNumber also rejects a
            // "0x" prefix, so "0x8000" gives 0 while "8000" gives 0x8000.
            UInt32 uAddr = UInt32.MaxValue;
            if (null != node)
            {
                UInt32.TryParse(node.Attributes["addr"].Value, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out uAddr);
            }
            return uAddr;
        }
        //通过ID获取地址
        public uint GetAddr(int id, string type)
        {
            string file_path = Application.StartupPath + "\\firmware\\" + "update_config.xml";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file_path);
            string xpath = string.Format("/configs/file[@id='{0:x2}' and @type='{1}']", id, type);
            XmlNode node = doc.SelectSingleNode(xpath);
            UInt32 uAddr = UInt32.MaxValue;
            if (null != node)
            {
                UInt32.TryParse(node.Attributes["addr"].Value, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out uAddr);
            }
            return uAddr;
        }
        //通过名称获取ID
        public uint GetID(string chipName, string type) {
            string file_path = Application.StartupPath + "\\firmware\\" + "update_config.xml";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file_path);
            string xpath = string.Format("/configs/file[@chip-name='{0}' and @type='{1}']", chipName, type);
            XmlNode node = doc.SelectSingleNode(xpath);
            // Uses the same rules as GetAddr: MaxValue if there is no entry, 0 if the id attribute
            // isn't plain hex.
            UInt32 uID = UInt32.MaxValue;
            if (null != node)
            {
                UInt32.TryParse(node.Attributes["id"].Value, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out uID);
            }
            return uID;
        }
        //通过ID获取名称
        public string GetNameByID(int id, string type)
        {
            string file_path = Application.StartupPath + "\\firmware\\" + "update_config.xml";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file_path);
            // Here, as in the id lookups above, the id is formatted as at least two lowercase hex
            // digits, e.g. 211 becomes "d3".
            string xpath = string.Format("/configs/file[@id='{0:x2}' and @type='{1}']", id, type);
            XmlNode node = doc.SelectSingleNode(xpath);
            // Returns the chip-name attribute as written, untrimmed, or "" when no entry matches.
            string sName = "";
            if (null != node)
            {
                return node.Attributes["chip-name"].Value;
            }
            return sName;
        }

        /// <summary>
        /// Reads the whole named file from the firmware folder into one array. A missing file
        /// throws from the FileStream constructor.
        /// </summary>
        public byte[] GetFirmwareCode(string filename)
        {
            string file_path = Application.StartupPath + "\\firmware\\" + filename;
            byte[] code = null;
            FileStream fs = new FileStream(file_path, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs);
            code = new byte[fs.Length];
            br.Read(code, 0, code.Length);
            br.Close();
            fs.Close();
            return code;
        }
        //获取固件更新配置的所有名称
        public List<string> GetAllNames()
        {
            string file_path = Application.StartupPath + "\\firmware\\" + "update_config.xml";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file_path);
            // Names come back in document order, one per file element, so a chip with several
            // entries (e.g. bin and rbf) appears more than once. Each element must have a
            // chip-name attribute.
            XmlNodeList nodeList = doc.SelectNodes("/configs/file");

            List<string> names = new List<string>();
            for (int i = 0; i < nodeList.Count; i++)
            {
                names.Add(nodeList[i].Attributes["chip-name"].Value);
            }
            return names;
        }
        //获取固件更新配置的所有bin文件名
        public List<string> GetAllBinNames()
        {
            // Returns the full path of every file in newbin, in the order Directory.GetFiles
            // gives. A missing folder throws DirectoryNotFoundException.
            string[] names = Directory.GetFiles(Application.StartupPath + "\\firmware\\" + "newbin");
            List<string> list = new List<string>();
            for (int i = 0; i < names.Length; i++)
            {
                list.Add(names[i]);
            }
            return list;
        }
        //芯片的bin文件: 文件名的第一段是四位十六进制的芯片ID (不分大小写)
        public static bool IsBinFileOf(string path, uint chipID)
        {
            // A name without '_' is compared whole, extension included. For example, ID 0xD3
            // matches "00d3_x.bin" and "00D3_x.bin".
            return string.Compare(Path.GetFileName(path).Split('_')[0], string.Format("{0:X4}", chipID), true) == 0;
        }
        //根据芯片ID获取固件代码
        public static Tuple<string, int, UInt32, UInt32, byte[]> GetBinCode(uint chipID)
        {
            // Takes the first file, in directory order, whose name passes IsBinFileOf; if none
            // does, the method returns null.
            string[] names = Directory.GetFiles(Application.StartupPath + "\\firmware\\" + "newbin");
            string filename = "";
            for (int i = 0; i < names.Length; i++)
            {
                if (IsBinFileOf(names[i], chipID))
                {
                    filename = names[i];
                    break;
                }
            }
            if (filename.Length == 0)
            {
                return null;
            }
            byte[] code = File.ReadAllBytes(filename);
            // The name without its extension must have at least three '_' parts, and the third
            // part must have at least two characters, or the indexing throws.
            string[] str = Path.GetFileNameWithoutExtension(filename).Split('_');
            //201_8000_030E
            string verString = str[2].Substring(2, str[2].Length - 2);
            int ver = Convert.ToInt32(str[0],10);
            UInt32 startAddr = Convert.ToUInt32(str[1], 16);
            UInt32 version = Convert.ToUInt32(verString, 16);
            // The tuple order is path, version, first-part number, start address, file bytes, so
            // Item2 is the version and Item3 is the decimal first part.
            return new Tuple<string, int, UInt32, UInt32, byte[]>(filename, (int)version, (UInt32)ver, startAddr, code);
        }
    }
}
