/*
 * Reads and writes the settings of the ProjectFile handed to the constructor, which every instance
 * method fills or reads. LoadHsprj2File parses the XML format into that object and, through the
 * recursive LoadFiles, rebuilds its folder tree with absolute paths. UnLoad writes the same object
 * back as XML, with UnLoadFiles turning those paths back into relative suffixes. LoadHsprjFile
 * reads the older INI-style format through GetPrivateProfileString into fixed src and inc folders.
 * The static GetProperty and SetProperty read or change one child of the project element in a file
 * on disk, loading the whole document each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using IDE.Src;
using System.Globalization;

namespace IDE
{
    /// <summary>
    /// 项目文件管理类 - hsprj
    /// </summary>
    public class ProjectFileLoader
    {
        /// <summary>
        /// Target of every load and source of every save; none of the methods check it for null.
        /// </summary>
        private ProjectFile _projectFile;
        public ProjectFileLoader(ProjectFile p)
        {
            _projectFile = p;
        }

        #region hsprj2
        /// <summary>
        /// 加载hsprj2格式的xml文件
        /// </summary>
        /// <param name="path"></param>
        public void LoadHsprj2File(string path)
        {
            // The elements chip, ver, config-values (with its count attribute), type, output-dir
            // and folder are read without null checks, so a file lacking any of them throws;
            // ide-ver, clean-ram, OPT, record, compile-config and stack are optional and fall back
            // to defaults or leave the current value.
            XmlNode node = null;
            XmlDocument dom = new XmlDocument();
            dom.Load(path);
            _projectFile.ChipName = dom.SelectSingleNode(string.Format("/project/chip")).InnerText;
            _projectFile.FileVersion = dom.SelectSingleNode(string.Format("/project/ver")).InnerText;
            node = dom.SelectSingleNode(string.Format("/project/ide-ver"));
            if (node != null)
            {
                _projectFile.IDEVersion = node.InnerText;
            }
            // An unparsable count becomes 0, in which case no config words are loaded and all 20
            // stay zero.
            string sCount = dom.SelectSingleNode(string.Format("/project/config-values/@count")).InnerText;
            int count = 0;
            int.TryParse(sCount, out count);

            string sconfigValues = dom.SelectSingleNode(string.Format("/project/config-values")).InnerText;
            // The array always has 20 entries and count is capped at 20; for example count="3"
            // with text "3fff 00a2 0000" gives 0x3FFF, 0xA2 and 0, followed by seventeen zeros. A
            // token that is not hex parses to 0, and a count larger than the number of tokens
            // throws on toks[i].
            uint[] configValues = new uint[20];
            string[] toks = sconfigValues.Split(' ');
            count = Math.Min(20, count);
            for (int i = 0; i < count; i++)
            {
                uint v = 0;
                uint.TryParse(toks[i],
                    System.Globalization.NumberStyles.HexNumber,
                    System.Globalization.CultureInfo.InvariantCulture, out v);
                configValues[i] = v;
            }
            _projectFile.ConfigValues = configValues;
            //文件类型 - 默认按CCS编译文件来处理
            _projectFile.PrjOutputType = ProjectOutputType.CCS;
            // Any type text other than the exact "lib", including "ccs", keeps the CCS default set
            // above.
            string fileType = dom.SelectSingleNode(string.Format("/project/type")).InnerText;
            if (fileType == "lib")
            {
                _projectFile.PrjOutputType = ProjectOutputType.LIB;
            }
            //是否清RAM
            node = dom.SelectSingleNode(string.Format("/project/clean-ram"));
            // Only the exact text "true" sets IsCleanRam; a missing or different value leaves
            // whatever the ProjectFile already held.
            if (node != null && node.InnerText == "true")
            {
                _projectFile.Properties.IsCleanRam = true;
            }
            //编译等级
            _projectFile.OptLevel = "debug";
            // OptLevel is "debug" unless an OPT element supplies another value.
            node = dom.SelectSingleNode(string.Format("/project/OPT"));
            if (node != null)
            {
                _projectFile.OptLevel = node.InnerText;
            }
            //知道根目录
            string root = Path.GetDirectoryName(_projectFile.ProjectPath);
            //输出目录 绝对
            _projectFile.OutputDir = root + dom.SelectSingleNode(string.Format("/project/output-dir")).InnerText;
            //文件文件夹列表
            XmlNode folderNode = dom.SelectSingleNode(string.Format("/project/folder"));
            // Paths are rebuilt from the directory of _projectFile.ProjectPath, not from the path
            // argument, so ProjectPath must be set before this call. Stored paths are plain
            // suffixes appended to that directory: root C:\p and output-dir \out give C:\p\out.
            // LoadFiles then sets the top folder's path to root and appends to the existing lists.
            LoadFiles(folderNode, _projectFile.HsprjFileFolder, root);

            //记录值
            XmlNode recordNode = dom.SelectSingleNode(string.Format("/project/record"));
            if (recordNode != null)
            {
                XmlNode recordItemNode = null;
                // Each child of record must carry a name attribute or the lookup throws; a missing
                // addr or dest becomes an empty string. Items go through
                // ProjectRecordItem.AddProjectRecordValue into ProjectRecordMap, which UnLoad
                // later iterates by key.
                for (int i = 0; i < recordNode.ChildNodes.Count; i++)
                {
                    recordItemNode = recordNode.ChildNodes[i];
                    ProjectRecordItem recordItem = new ProjectRecordItem();
                    recordItem.Name = recordItemNode.Attributes["name"].Value;

                    recordItem.Value = recordItemNode.InnerText;
                    //录入地址和目标值
                    XmlAttribute attr = recordItemNode.Attributes["addr"];
                    if (attr != null)
                        recordItem.Address = attr.Value;
                    else
                        recordItem.Address = "";

                    XmlAttribute attrDest = recordItemNode.Attributes["dest"];
                    if (attrDest != null)
                        recordItem.Destination = attrDest.Value;
                    else
                        recordItem.Destination = "";

                    ProjectRecordItem.AddProjectRecordValue(_projectFile.ProjectRecordMap, recordItem);
                }
            }

            //配置信息
            XmlNode configNode = dom.SelectSingleNode(string.Format("/project/compile-config"));
            if (configNode != null)
            {
                _projectFile.Configuration = configNode.InnerText;
            }

            //stack size
            _projectFile.Stack = 0;
            // Stack is reset to 0 first and stays 0 when the element is absent or its text is not
            // an integer.
            XmlNode stackNode = dom.SelectSingleNode(string.Format("/project/stack"));
            if (stackNode != null)
            {
                int stack = 0;
                int.TryParse(stackNode.InnerText, out stack);
                _projectFile.Stack = stack;
            }
        }
        /// <summary>
        /// 加载hsprj文件
        /// </summary>
        /// <param name="path"></param>
        public void LoadHsprjFile(string path)
        {
            // Source and header files live in fixed src and inc subfolders of the project file's
            // directory; both are added as new subfolders of HsprjFileFolder, so each call adds
            // another pair.
            string fileDirectory = Path.GetDirectoryName(path);
            //源文件
            ProjectFolder srcFolder = new ProjectFolder() { FolderPath = fileDirectory + "\\src" };
            _projectFile.HsprjFileFolder.SubFolderList.Add(srcFolder);
            //头文件
            ProjectFolder incFolder = new ProjectFolder() { FolderPath = fileDirectory + "\\inc" };
            _projectFile.HsprjFileFolder.SubFolderList.Add(incFolder);

            //项目名称
            StringBuilder prjName = new StringBuilder(256);
            Win32API.GetPrivateProfileString("Name", "PrjName", "", prjName, 256, path);

            StringBuilder chip = new StringBuilder(256);
            Win32API.GetPrivateProfileString("Name", "ChipType", "", chip, 256, path);
            _projectFile.ChipName = chip.ToString();

            StringBuilder compilerType = new StringBuilder(256);
            Win32API.GetPrivateProfileString("Name", "CompileType", "", compilerType, 256, path);

            StringBuilder kufileType = new StringBuilder(256);
            Win32API.GetPrivateProfileString("Name", "KuFileType", "", kufileType, 256, path);

            // Only the exact text "False" selects CCS; a missing KuFileType key yields the empty
            // default and therefore selects LIB.
            if (kufileType.ToString() == "False")
                _projectFile.PrjOutputType = ProjectOutputType.CCS;
            else
                _projectFile.PrjOutputType = ProjectOutputType.LIB;

            StringBuilder fileName = new StringBuilder(256);
            string key = null;
            // Keys Key0 through Key99 of the Src section are probed. Empty results are skipped, so
            // gaps in the numbering are allowed, and keys from Key100 up are never read. Each name
            // found becomes <dir>\src\<name>.
            for (int i = 0; i < 100; i++)
            {
                key = string.Format("Key{0}", i);
                Win32API.GetPrivateProfileString("Src", key, "", fileName, 256, path);
                if (fileName.ToString() != "")
                    srcFolder.FileList.Add(
                        string.Format(@"{0}\src\{1}", fileDirectory, fileName));
            }

            // Same probe over the Inc section, giving <dir>\inc\<name> for each name found.
            for (int i = 0; i < 100; i++)
            {
                key = string.Format("Key{0}", i);
                Win32API.GetPrivateProfileString("Inc", key, "", fileName, 256, path);
                if (fileName.ToString() != "")
                    incFolder.FileList.Add(
                        string.Format(@"{0}\inc\{1}", fileDirectory, fileName));
            }
        }

        public void UnLoad(string path)
        {
            // Writes the XML format that LoadHsprj2File reads, using the same element names, and
            // overwrites the file at path; the order of the AppendChild calls below is the element
            // order in the saved file.
            XmlDocument dom = new XmlDocument();
            XmlDeclaration xmldecl;
            xmldecl = dom.CreateXmlDeclaration("1.0", "utf-8", null);
            dom.AppendChild(xmldecl);
            //根目录
            XmlNode root = dom.CreateElement("project");
            dom.AppendChild(root);
            //芯片型号
            XmlNode chipNode = dom.CreateElement("chip");
            chipNode.InnerText = string.Format("{0}", _projectFile.ChipName);
            root.AppendChild(chipNode);
            //项目文件格式版本号
            XmlNode verNode = dom.CreateElement("ver");
            verNode.InnerText = _projectFile.FileVersion;
            root.AppendChild(verNode);
            //IDE版本
            XmlNode ideVerNode = dom.CreateElement("ide-ver");
            ideVerNode.InnerText = _projectFile.IDEVersion;
            root.AppendChild(ideVerNode);
            //config values
            string sConfigValues = "";
            for (int i = 0; i < _projectFile.ConfigValues.Length; i++)
            {
                // Each word is written as at least four lower-case hex digits plus a space, e.g.
                // 0x3FFF becomes "3fff ". LoadHsprj2File parses these back with HexNumber, and the
                // count attribute is the full array length.
                sConfigValues += string.Format("{0:x4} ", _projectFile.ConfigValues[i]);
            }
            XmlNode configValuesNode = dom.CreateElement("config-values");
            XmlAttribute attr = dom.CreateAttribute("count");
            attr.Value = string.Format("{0}", _projectFile.ConfigValues.Length);
            configValuesNode.Attributes.Append(attr);
            configValuesNode.InnerText = sConfigValues;
            root.AppendChild(configValuesNode);
            //文件输出类型 - 默认按CCS编译文件来处理
            string fileType = "ccs";
            if (_projectFile.PrjOutputType == ProjectOutputType.LIB)
                fileType = "lib";
            XmlNode typeNode = dom.CreateElement("type");
            typeNode.InnerText = fileType;
            root.AppendChild(typeNode);
            //是否清理RAM
            XmlNode cleanNode = dom.CreateElement("clean-ram");
            cleanNode.InnerText = _projectFile.Properties.IsCleanRam ? "true" : "false";
            root.AppendChild(cleanNode);
            //优化等级
            XmlNode optNode = dom.CreateElement("OPT");
            optNode.InnerText = _projectFile.OptLevel;
            root.AppendChild(optNode);
            //绝对可执行文件路径
            int projectDirLength = Path.GetDirectoryName(_projectFile.ProjectPath).Length;
            XmlNode outputDirNode = dom.CreateElement("output-dir");
            outputDirNode.InnerText = _projectFile.OutputDir.Substring(projectDirLength);
            root.AppendChild(outputDirNode);
            //列出项目xml文件中的所有文件
            XmlNode folderNode = dom.CreateElement("folder");
            root.AppendChild(folderNode);
            UnLoadFiles(dom, folderNode, _projectFile.HsprjFileFolder);
            //项目属性
            XmlNode proNode = dom.CreateElement(string.Format("properies"));
            root.AppendChild(proNode);
            //记录值
            XmlNode recordNode = dom.CreateElement(string.Format("record"));

            // One record-item element per map entry, with the key as its name attribute; addr and
            // dest are always written, even when empty.
            foreach (KeyValuePair<string, ProjectRecordItem> kvp in _projectFile.ProjectRecordMap)
            {
                XmlNode recordItemNode = dom.CreateElement("record-item");
                XmlAttribute nameAttr = dom.CreateAttribute("name");
                nameAttr.Value = kvp.Key;
                recordItemNode.Attributes.Append(nameAttr);
                XmlAttribute addrAttr = dom.CreateAttribute("addr");
                addrAttr.Value = kvp.Value.Address;
                recordItemNode.Attributes.Append(addrAttr);
                XmlAttribute destAttr = dom.CreateAttribute("dest");
                destAttr.Value = kvp.Value.Destination;
                recordItemNode.Attributes.Append(destAttr);
                recordItemNode.InnerText = kvp.Value.Value;
                recordNode.AppendChild(recordItemNode);
            }

            root.AppendChild(recordNode);

            XmlNode configNode = dom.CreateElement(string.Format("compile-config"));
            configNode.InnerText = _projectFile.Configuration;
            root.AppendChild(configNode);

            //Stack size
            XmlNode stackNode = dom.CreateElement("stack");
            // Written as decimal text, which LoadHsprj2File reads back with int.TryParse.
            stackNode.InnerText = _projectFile.Stack.ToString();
            root.AppendChild(stackNode);
            dom.Save(path);
        }

        /// <summary>
        /// Walks the XML tree depth first. A child named folder becomes a subfolder whose path is
        /// dir plus a backslash plus its name attribute; any other child counts as a file whose
        /// text is appended to dir directly, so dir C:\p and text \main.c give C:\p\main.c.
        /// </summary>
        private void LoadFiles(XmlNode folderNode, ProjectFolder folder, string dir)
        {
            folder.FolderPath = dir;
            for (int i = 0; i < folderNode.ChildNodes.Count; i++)
            {
                //子
                if (folderNode.ChildNodes[i].Name == "folder")
                {
                    string name = folderNode.ChildNodes[i].Attributes["name"].Value;
                    ProjectFolder subFolder = new ProjectFolder();
                    folder.SubFolderList.Add(subFolder);
                    LoadFiles(folderNode.ChildNodes[i], subFolder, dir + "\\" + name);
                }
                else
                {
                    folder.FileList.Add(dir + folderNode.ChildNodes[i].InnerText);
                }
            }
        }

        /// <summary>
        /// Inverse of LoadFiles: each file path loses its first FolderPath.Length characters,
        /// keeping the leading separator, and each subfolder is written with only the last segment
        /// of its path as its name before recursing into it. Every file path must start with its
        /// folder's path for the cut to be correct.
        /// </summary>
        private void UnLoadFiles(XmlDocument dom, XmlNode folderNode, ProjectFolder folder)
        {
            //文件
            int cnt = folder.FileList.Count;
            int dirLength = folder.FolderPath.Length;
            for (int i = 0; i < cnt; i++)
            {
                XmlNode fileNode = dom.CreateElement("file");
                string file = folder.FileList[i].Substring(dirLength);
                fileNode.InnerText = file;
                folderNode.AppendChild(fileNode);
            }

            for (int i = 0; i < folder.SubFolderList.Count; i++)
            {
                XmlNode subFolderNode = dom.CreateElement("folder");
                XmlAttribute attr = dom.CreateAttribute("name");
                attr.Value = Path.GetFileName(folder.SubFolderList[i].FolderPath);
                subFolderNode.Attributes.Append(attr);
                folderNode.AppendChild(subFolderNode);
                //继续添加此文件夹下的文件
                UnLoadFiles(dom, subFolderNode, folder.SubFolderList[i]);
            }
        }
        #endregion

        #region app_settings...
        public static string GetProperty(string path, string propertyName)
        {
            // Returns the inner text of /project/<propertyName>, or an empty string when the
            // element is absent, so a missing element and an empty one look the same to the
            // caller.
            XmlDocument dom = new XmlDocument();
            dom.Load(path);
            XmlNode node = dom.SelectSingleNode(string.Format("/project/{0}", propertyName));
            if (node != null)
            {
                IDEGlobal.DebugOutput(string.Format("{2} : Get Node [{0}] Value [{1}]", propertyName, node.InnerText,path));
                return node.InnerText;
            }
            else
            {
                IDEGlobal.DebugOutput(string.Format("app_settings : Node [{0}] is null", propertyName));
                return "";
            }
        }

        public static void SetProperty(string path, string propertyName, string propertyValue)
        {
            string filePath = path;
            XmlDocument dom = new XmlDocument();
            // Loads and saves the whole file on each call. A missing element is created as the
            // last child of the project root, which must exist; then its text is set and the file
            // is written back in place.
            dom.Load(filePath);

            XmlNode node = dom.SelectSingleNode(string.Format("/project/{0}", propertyName));
            //新建节点
            if (node==null)
            {
                XmlNode newNode = dom.CreateElement(string.Format("{0}", propertyName));
                XmlNode root = dom.SelectSingleNode("project");
                root.InsertAfter(newNode, root.LastChild);
                node = newNode;
            }
            node.InnerText = propertyValue;

            dom.Save(filePath);
            IDEGlobal.DebugOutput(string.Format("{2} : Set Node [{0}] Value [{1}]", propertyName, propertyValue,path));
        }
        #endregion
    }

}
