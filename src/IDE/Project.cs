/*
 * Extends the loaded project-file data with the selected chip, the folder tree of project files,
 * save and change tracking, and the marking of compile results in open editors. Files are kept as
 * full paths inside ProjectFolder objects under HsprjFileFolder, and each folder gets one cached
 * FileManager. All path comparisons go through NormalizePath, so case and separator differences do
 * not matter. A null FileManager argument means the root folder, or the whole project. Saving and
 * marking reach editor windows through Program.mainForm, compile results are applied on the UI
 * thread, and every change of the saved state reaches OwnerManager through Changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using IDE.Src;

namespace IDE
{
    /// <summary>
    /// 项目: 项目文件的内容加上芯片、文件管理、编译和调试时的处理
    /// </summary>
    public class Project : ProjectFile
    {
        #region 常量
        /// <summary>
        /// 默认编译配置,与编译配置下拉框的选项一致
        /// </summary>
        public const string DEFAULT_CONFIG = "Debug";
        /// <summary>
        /// 项目文件扩展名
        /// </summary>
        public const string PRJ_EXT = ".hsprj2";
        /// <summary>
        /// 旧格式项目文件扩展名
        /// </summary>
        public const string PRJ_EXT_OLD = ".hsprj";
        /// <summary>
        /// Opening accepts both the current and the old extension, while save-as offers only
        /// PRJ_EXT.
        /// </summary>
        public const string PRJ_OPEN_FILTER = "项目文件(*.hsprj2;*.hsprj)|*.hsprj2;*.hsprj";
        public const string PRJ_SAVEAS_FILTER = "项目文件(*.hsprj2)|*.hsprj2";

        /// <summary>
        /// 入口文件保存为此名字的记录值
        /// </summary>
        private const string ENTRY_FILE_RECORD = "entry-file";
        #endregion

        /// <summary>
        /// Backs Saved: Open and Save clear it, and OnChipChanged sets it through Changed.
        /// </summary>
        private bool _changed = false;
        private AbstractDebuger _debuger = null;
        /// <summary>
        /// Filled lazily by GetFileManager and never emptied, so a folder removed by RemoveAllFile
        /// keeps its cached FileManager.
        /// </summary>
        private Dictionary<ProjectFolder, FileManager> _fileManagerMap = new Dictionary<ProjectFolder, FileManager>();

        public Project()
        {
        }

        #region 属性
        /// <summary>
        /// 所属的项目管理器
        /// </summary>
        public ProjectManager OwnerManager { get; set; }

        /// <summary>
        /// 当前芯片
        /// </summary>
        public Chip CurChip { get; private set; }

        /// <summary>
        /// 项目的根文件夹
        /// </summary>
        public ProjectFolder RootFolder
        {
            get
            {
                return HsprjFileFolder;
            }
        }

        /// <summary>
        /// 根文件夹节点
        /// </summary>
        public FileManager CurFileManager
        {
            get
            {
                // Goes through the cache, so repeated reads return the same FileManager instance
                // for the root folder.
                return GetFileManager(HsprjFileFolder);
            }
        }

        /// <summary>
        /// 是否清RAM
        /// </summary>
        public bool IsCleanRam
        {
            get
            {
                return Properties.IsCleanRam;
            }
            set
            {
                Properties.IsCleanRam = value;
            }
        }

        /// <summary>
        /// 入口文件,保存为记录值entry-file
        /// </summary>
        public string EntryFile
        {
            get
            {
                ProjectRecordItem item;
                if (ProjectRecordMap.TryGetValue(ENTRY_FILE_RECORD, out item))
                {
                    return item.Value;
                }
                return "";
            }
            set
            {
                // Null or empty deletes the record instead of storing an empty value, so the
                // getter's empty-string fallback covers both cases.
                if (string.IsNullOrEmpty(value))
                {
                    ProjectRecordMap.Remove(ENTRY_FILE_RECORD);
                    return;
                }
                ProjectRecordItem item = new ProjectRecordItem();
                item.Name = ENTRY_FILE_RECORD;
                item.Value = value;
                ProjectRecordItem.AddProjectRecordValue(ProjectRecordMap, item);
            }
        }

        /// <summary>
        /// 芯片是否要求CCS文件保护
        /// </summary>
        public bool CcsProtect
        {
            get
            {
                // Reports false while no chip is loaded, instead of dereferencing a null CurChip.
                return CurChip != null && CurChip.CCSFileProtect;
            }
        }

        /// <summary>
        /// 项目是否已保存 (打开或保存之后没有修改)
        /// </summary>
        public bool Saved
        {
            get
            {
                return !_changed;
            }
        }
        #endregion

        #region 打开 保存 关闭
        /// <summary>
        /// 打开hsprj2项目文件并加载芯片
        /// </summary>
        public void Open(string path)
        {
            ProjectPath = path;
            ProjectFileLoader loader = new ProjectFileLoader(this);
            loader.LoadHsprj2File(path);
            // Order matters: ChipName comes from the loaded file, so the chip can only be loaded
            // after LoadHsprj2File, and the stack default needs the chip. A nonzero Stack from the
            // file is kept as it is.
            CurChip = ChipLoader.LoadChip(ChipName);
            //堆栈级数默认为芯片的堆栈级数
            if (Stack == 0)
            {
                Stack = CurChip.StackLevel;
            }
            // The flag is reset directly rather than through Changed, so
            // OwnerManager.ProjectChanged is not called on open.
            _changed = false;
        }

        /// <summary>
        /// 保存项目文件和项目中已修改的文件,失败时抛出异常
        /// </summary>
        public bool Save()
        {
            //项目中已修改的文件一起保存 (关闭项目时选"是"、编译之前)
            List<IDEDocument> files = GetNotSavedFiles(null, null);
            // The list holds only files that are open in an editor with pending edits, so each
            // lookup finds its document window; all of them are written before the project file
            // itself.
            for (int i = 0; i < files.Count; i++)
            {
                FindOpenDocument(files[i].Path).SaveDocument();
            }
            SaveFile();
            // Changed(false) clears the flag and also tells OwnerManager; the method either
            // returns true or throws, never returning false.
            Changed(false);
            return true;
        }

        /// <summary>
        /// 另存项目文件。项目中的文件按相对项目文件夹的路径保存,所以只能另存到同一文件夹中。
        /// </summary>
        public void SaveAs(string path)
        {
            string oldDir = Path.GetDirectoryName(ProjectPath);
            string newDir = Path.GetDirectoryName(path);
            // Directories are compared after NormalizePath, so C:\Proj and c:/proj/ count as the
            // same folder.
            if (NormalizePath(oldDir) != NormalizePath(newDir))
            {
                throw new Exception(string.Format("项目只能另存到项目文件夹[{0}]中", oldDir));
            }
            // ProjectPath changes before Save runs, so if Save throws, the project keeps the new
            // path.
            ProjectPath = path;
            Save();
        }

        public bool Close()
        {
            // Drops the debugger recorded by OnNewDebuger; closing always reports success.
            _debuger = null;
            return true;
        }

        /// <summary>
        /// 设置项目是否有修改,并通知项目管理器
        /// </summary>
        public void Changed(bool changed)
        {
            _changed = changed;
            if (OwnerManager != null)
            {
                OwnerManager.ProjectChanged(this, changed);
            }
        }
        #endregion

        #region 芯片 设置
        /// <summary>
        /// 更换芯片
        /// </summary>
        public void OnChipChanged(Chip chip)
        {
            CurChip = chip;
            ChipName = chip.Name;
            // A nonzero Stack survives a chip change; only a value of 0 takes the new chip's
            // StackLevel.
            if (Stack == 0)
            {
                Stack = chip.StackLevel;
            }
            Changed(true);
        }

        /// <summary>
        /// 配置字修改之后: 配置字个数与保存后重新读取的个数一致(20个)
        /// </summary>
        public void OnSetting()
        {
            FillConfigValues();
        }

        /// <summary>
        /// 按项目文件推断语言: 有.c文件为"c",否则有.asm文件为"asm",否则为"c"
        /// </summary>
        public string GetDeduceLanguageType()
        {
            // Extensions are lowercased before matching, so main.C counts as a C file here.
            if (GetFiles(".c", null, null).Count > 0)
            {
                return "c";
            }
            if (GetFiles(".asm", null, null).Count > 0)
            {
                return "asm";
            }
            return "c";
        }

        /// <summary>
        /// 芯片的头文件路径 (按项目语言),没有芯片时为null
        /// </summary>
        public string GetHeaderFile()
        {
            if (CurChip == null)
            {
                return null;
            }
            // The chip's include path for the deduced language is returned after
            // ExpandableParameter, built on this project, has expanded it.
            ExpandableParameter expandParameter = new ExpandableParameter(this);
            if (GetDeduceLanguageType() == "asm")
            {
                return expandParameter.GetExpandedParameterString(CurChip.AsmInc);
            }
            return expandParameter.GetExpandedParameterString(CurChip.CLangInc);
        }
        #endregion

        #region 文件和文件夹
        /// <summary>
        /// 文件夹节点 (同一文件夹总是同一节点)
        /// </summary>
        public FileManager GetFileManager(ProjectFolder folder)
        {
            FileManager fm;
            // The FileManager is created on the first request for a folder, so later calls and
            // CurFileManager share that instance and its state.
            if (!_fileManagerMap.TryGetValue(folder, out fm))
            {
                fm = new FileManager();
                fm.Folder = folder;
                _fileManagerMap.Add(folder, fm);
            }
            return fm;
        }

        /// <summary>
        /// 添加文件到文件夹(null为根文件夹)。文件已在项目中时返回false。
        /// 项目文件中文件按相对文件夹的路径保存,所以文件必须在文件夹之下。
        /// </summary>
        public bool AddFile(string path, FileManager fm)
        {
            // GetFolder runs first because it also fills in a new project's root folder path from
            // ProjectPath.
            ProjectFolder folder = GetFolder(fm);
            // The duplicate check covers the whole project, not just the target folder, and it
            // runs before the location check, so a file already in the project returns false even
            // when it lies outside folder.
            if (FindFolderOfFile(HsprjFileFolder, path) != null)
            {
                return false;
            }
            // The added slash stops a sibling folder's prefix from matching: with folder
            // C:\Proj\src, both C:\Proj\src\a.c and C:\Proj\src\x\b.c pass, but C:\Proj\src2\a.c
            // fails. The path is stored as given, not normalized.
            if (!NormalizePath(path).StartsWith(NormalizePath(folder.FolderPath) + "/"))
            {
                throw new Exception(string.Format("文件[{0}]不在项目文件夹[{1}]中", path, folder.FolderPath));
            }
            folder.FileList.Add(path);
            return true;
        }

        /// <summary>
        /// 添加磁盘目录为文件夹(null为根文件夹)的子文件夹,并添加其中的.c/.h/.asm/.inc文件。
        /// 项目文件中子文件夹按名字保存,所以目录必须是父文件夹的直接子目录。
        /// </summary>
        public FileManager AddFolder(string diskDir, FileManager parent)
        {
            ProjectFolder parentFolder = GetFolder(parent);
            // Trailing separators are removed so GetDirectoryName returns the real parent:
            // C:\Proj\lib\ becomes C:\Proj\lib, whose parent is C:\Proj.
            diskDir = diskDir.TrimEnd('\\', '/');
            if (NormalizePath(Path.GetDirectoryName(diskDir)) != NormalizePath(parentFolder.FolderPath))
            {
                throw new Exception(string.Format("文件夹[{0}]不是[{1}]的子文件夹", diskDir, parentFolder.FolderPath));
            }
            //已经添加
            for (int i = 0; i < parentFolder.SubFolderList.Count; i++)
            {
                // An already added directory returns its existing manager without rescanning the
                // disk, so files created on disk since then are not picked up.
                if (NormalizePath(parentFolder.SubFolderList[i].FolderPath) == NormalizePath(diskDir))
                {
                    return GetFileManager(parentFolder.SubFolderList[i]);
                }
            }

            ProjectFolder folder = new ProjectFolder();
            folder.FolderPath = diskDir;
            // Directory.GetFiles lists only the files directly in diskDir, so nested directories
            // are not added; a missing directory throws DirectoryNotFoundException.
            List<string> files = new List<string>(Directory.GetFiles(diskDir));
            // Sorting case-insensitively gives the folder's file list the same order however the
            // file system enumerates the files.
            files.Sort(StringComparer.OrdinalIgnoreCase);
            List<string> exts = new List<string>() { ".c", ".h", ".asm", ".inc" };
            for (int i = 0; i < files.Count; i++)
            {
                // Only source and include extensions are taken, compared in lower case, and files
                // already anywhere in the project are skipped, so this call adds no file twice.
                if (exts.Contains(Path.GetExtension(files[i]).ToLower())
                    && FindFolderOfFile(HsprjFileFolder, files[i]) == null)
                {
                    folder.FileList.Add(files[i]);
                }
            }
            // The folder is attached to its parent only after its file list is complete.
            parentFolder.SubFolderList.Add(folder);
            return GetFileManager(folder);
        }

        /// <summary>
        /// 从文件夹(null为整个项目)中移除文件
        /// </summary>
        public bool RemoveFile(string path, FileManager fm)
        {
            // The search starts at fm's folder and goes down into its subfolders, so a file that
            // sits in a sibling folder is not found and false is returned.
            ProjectFolder folder = FindFolderOfFile(GetFolder(fm), path);
            if (folder == null)
            {
                return false;
            }
            // Every entry that is equal after normalization is removed, so copies differing only
            // in case or separators go together.
            folder.FileList.RemoveAll(f => NormalizePath(f) == NormalizePath(path));
            return true;
        }

        /// <summary>
        /// fm为null: 移除项目的所有文件(文件夹保留);
        /// 否则移除该文件夹及其中的文件(根文件夹只移除文件)。返回移除的文件,也加入list(不为null时)。
        /// </summary>
        public List<IDEDocument> RemoveAllFile(FileManager fm, List<IDEDocument> list)
        {
            // Files are collected before anything is detached, so the returned list describes what
            // was removed.
            List<IDEDocument> removed = GetFiles(null, fm, list);
            ProjectFolder folder = GetFolder(fm);
            // FindParentFolder finds no parent for the root, so a null or root fm empties the file
            // lists throughout the tree and keeps every subfolder; any other folder is unlinked
            // from its parent together with its contents.
            ProjectFolder parent = FindParentFolder(HsprjFileFolder, folder);
            if (parent != null)
            {
                parent.SubFolderList.Remove(folder);
            }
            else
            {
                ClearFiles(folder);
            }
            return removed;
        }

        /// <summary>
        /// 文件夹(null为整个项目)中扩展名符合spec的文件。
        /// spec如".c;.asm"(也可写"*.c"),null为所有文件;结果也加入list(不为null时)。
        /// </summary>
        public List<IDEDocument> GetFiles(string spec, FileManager fm, List<IDEDocument> list)
        {
            List<IDEDocument> result = (list != null) ? list : new List<IDEDocument>();
            List<string> exts = null;
            if (spec != null)
            {
                exts = new List<string>();
                foreach (string s in spec.Split(';'))
                {
                    // Each entry is trimmed, stripped of leading asterisks and lowercased, so
                    // "*.C; .asm" yields .c and .asm. An entry needs its dot: a bare c never
                    // matches, because Path.GetExtension returns .c.
                    string ext = s.Trim().TrimStart('*').ToLower();
                    if (ext == "" || ext == ".")
                    {
                        //"*" "*.*"
                        exts = null;
                        break;
                    }
                    exts.Add(ext);
                }
            }
            CollectFiles(GetFolder(fm), exts, result);
            return result;
        }

        /// <summary>
        /// 文件夹(null为根文件夹)及所有子文件夹的路径;结果也加入list(不为null时)
        /// </summary>
        public List<string> GetDirectories(FileManager fm, List<string> list)
        {
            List<string> result = (list != null) ? list : new List<string>();
            CollectDirectories(GetFolder(fm), result);
            return result;
        }

        /// <summary>
        /// 文件夹(null为整个项目)中已在编辑器中修改而未保存的文件;结果也加入list(不为null时)
        /// </summary>
        public List<IDEDocument> GetNotSavedFiles(FileManager fm, List<IDEDocument> list)
        {
            List<IDEDocument> result = (list != null) ? list : new List<IDEDocument>();
            List<IDEDocument> files = GetFiles(null, fm, null);
            for (int i = 0; i < files.Count; i++)
            {
                FormDocument doc = FindOpenDocument(files[i].Path);
                // A file that is not open in an editor counts as saved; only an open document that
                // reports NeedSave is added.
                if (doc != null && doc.NeedSave)
                {
                    result.Add(files[i]);
                }
            }
            return result;
        }

        private ProjectFolder GetFolder(FileManager fm)
        {
            //新项目的根文件夹为项目文件所在目录
            if (string.IsNullOrEmpty(HsprjFileFolder.FolderPath) && !string.IsNullOrEmpty(ProjectPath))
            {
                // Runs only while the root path is still empty, so a folder path read from the
                // project file is never overwritten.
                HsprjFileFolder.FolderPath = Path.GetDirectoryName(ProjectPath);
            }
            // A FileManager with no Folder is treated like null and resolves to the root.
            if (fm == null || fm.Folder == null)
            {
                return HsprjFileFolder;
            }
            return fm.Folder;
        }

        private static void CollectFiles(ProjectFolder folder, List<string> exts, List<IDEDocument> result)
        {
            for (int i = 0; i < folder.FileList.Count; i++)
            {
                string path = folder.FileList[i];
                // Depth-first: a folder's own files come before those of its subfolders, and each
                // match gets a new IDEDocument.
                if (exts == null || exts.Contains(Path.GetExtension(path).ToLower()))
                {
                    result.Add(new IDEDocument(path));
                }
            }
            for (int i = 0; i < folder.SubFolderList.Count; i++)
            {
                CollectFiles(folder.SubFolderList[i], exts, result);
            }
        }

        private static void CollectDirectories(ProjectFolder folder, List<string> result)
        {
            // Pre-order, so the starting folder's own path is always the first entry.
            result.Add(folder.FolderPath);
            for (int i = 0; i < folder.SubFolderList.Count; i++)
            {
                CollectDirectories(folder.SubFolderList[i], result);
            }
        }

        private static void ClearFiles(ProjectFolder folder)
        {
            // Only the file lists are emptied; the subfolder structure stays in place.
            folder.FileList.Clear();
            for (int i = 0; i < folder.SubFolderList.Count; i++)
            {
                ClearFiles(folder.SubFolderList[i]);
            }
        }

        /// <summary>
        /// 包含文件的文件夹(在folder及其子文件夹中查找),未找到为null
        /// </summary>
        private static ProjectFolder FindFolderOfFile(ProjectFolder folder, string path)
        {
            // Returns the first match found depth-first, checking a folder's own files before
            // going down into its subfolders.
            string p = NormalizePath(path);
            for (int i = 0; i < folder.FileList.Count; i++)
            {
                if (NormalizePath(folder.FileList[i]) == p)
                {
                    return folder;
                }
            }
            for (int i = 0; i < folder.SubFolderList.Count; i++)
            {
                ProjectFolder f = FindFolderOfFile(folder.SubFolderList[i], path);
                if (f != null)
                {
                    return f;
                }
            }
            return null;
        }

        private static ProjectFolder FindParentFolder(ProjectFolder root, ProjectFolder folder)
        {
            for (int i = 0; i < root.SubFolderList.Count; i++)
            {
                // Folders are matched with ==, and root itself is never tested as a match, so
                // asking for the root's parent returns null.
                if (root.SubFolderList[i] == folder)
                {
                    return root;
                }
                ProjectFolder p = FindParentFolder(root.SubFolderList[i], folder);
                if (p != null)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// 用于比较的路径: 分隔符统一为'/',不区分大小写,去掉末尾的分隔符
        /// (项目文件中的路径由"\\"拼接,在Linux下与'/'混用)
        /// </summary>
        private static string NormalizePath(string path)
        {
            if (path == null)
            {
                return "";
            }
            // For example, C:\Proj\Src\ becomes c:/proj/src, and null becomes an empty string.
            return path.Replace('\\', '/').TrimEnd('/').ToLower();
        }
        #endregion

        #region 编译 调试
        public void OnCompileStart(CompileEventArgs e)
        {
            // Marks from the previous build are cleared for the whole project, so only the new
            // results show.
            ClearAllErrorMarks(null);
            ClearAllWarningMarks(null);
            //编译器不创建输出目录
            if (!string.IsNullOrEmpty(OutputDir))
            {
                // CreateDirectory has no effect when the directory already exists, so this step
                // repeats on every build without harm.
                Directory.CreateDirectory(OutputDir);
            }
        }

        /// <summary>
        /// 在已打开的文档中标记编译的错误和警告行
        /// </summary>
        public void OnCompileFinished(CompileEventArgs e)
        {
            if (e.Messages == null)
            {
                return;
            }
            // The whole loop is marshalled in one call; Invoke blocks the calling thread until the
            // marks are placed.
            RunOnUIThread(delegate
            {
                for (int i = 0; i < e.Messages.Count; i++)
                {
                    // Each message holds a file path, a kind and a line number; lines of 0 or less
                    // and files not open in an editor are skipped.
                    Tuple<string, string, int> msg = e.Messages[i];
                    FormDocument doc = FindOpenDocument(msg.Item1);
                    if (doc == null || msg.Item3 <= 0)
                    {
                        continue;
                    }
                    // The kind is compared in lower case: Error marks an error line, anything
                    // starting with warn, such as Warning, marks a warning line, and every other
                    // kind is ignored.
                    string kind = (msg.Item2 != null) ? msg.Item2.ToLower() : "";
                    if (kind == "error")
                    {
                        doc.MarkError(msg.Item3);
                    }
                    else if (kind.StartsWith("warn"))
                    {
                        doc.MarkWarning(msg.Item3);
                    }
                }
            });
        }

        /// <summary>
        /// 清除文件夹(null为整个项目)中已打开文档的错误标记
        /// </summary>
        public void ClearAllErrorMarks(FileManager fm)
        {
            // The file list is built on the calling thread; only the editor lookups and the
            // clearing run on the UI thread.
            List<IDEDocument> files = GetFiles(null, fm, null);
            RunOnUIThread(delegate
            {
                for (int i = 0; i < files.Count; i++)
                {
                    FormDocument doc = FindOpenDocument(files[i].Path);
                    if (doc != null)
                    {
                        doc.ClearErrorMarks();
                    }
                }
            });
        }

        /// <summary>
        /// 清除文件夹(null为整个项目)中已打开文档的警告标记
        /// </summary>
        public void ClearAllWarningMarks(FileManager fm)
        {
            List<IDEDocument> files = GetFiles(null, fm, null);
            RunOnUIThread(delegate
            {
                for (int i = 0; i < files.Count; i++)
                {
                    FormDocument doc = FindOpenDocument(files[i].Path);
                    if (doc != null)
                    {
                        doc.ClearWarningMarks();
                    }
                }
            });
        }

        /// <summary>
        /// 记录当前项目的调试器
        /// </summary>
        public void OnNewDebuger(AbstractDebuger d)
        {
            _debuger = d;
        }

        /// <summary>
        /// 文件已在编辑器中打开时返回其文档窗体
        /// </summary>
        private static FormDocument FindOpenDocument(string path)
        {
            FormMain main = Program.mainForm;
            // Returns null before the main form or its document manager exists, so callers treat
            // every file as not open.
            if (main == null || main.DocFormManager == null)
            {
                return null;
            }
            return main.DocFormManager.FindDocumentForm(path);
        }

        /// <summary>
        /// 在界面线程中执行 (编译结束的通知来自后台线程)
        /// </summary>
        private static void RunOnUIThread(Action action)
        {
            FormMain main = Program.mainForm;
            // With no window handle there is nothing to marshal to, so the action runs directly on
            // the calling thread; otherwise Invoke is synchronous, and the caller continues only
            // after the action finishes.
            if (main != null && main.IsHandleCreated && main.InvokeRequired)
            {
                main.Invoke(action);
            }
            else
            {
                action();
            }
        }
        #endregion

        /// <summary>
        /// 项目属性文本
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("项目文件: {0}\r\n", ProjectPath);
            sb.AppendFormat("芯片: {0}\r\n", ChipName);
            // Any output type other than LIB is printed as ccs.
            sb.AppendFormat("输出类型: {0}\r\n", (PrjOutputType == ProjectOutputType.LIB) ? "lib" : "ccs");
            sb.AppendFormat("输出目录: {0}\r\n", OutputDir);
            sb.AppendFormat("编译配置: {0}\r\n", Configuration);
            sb.AppendFormat("优化等级: {0}\r\n", OptLevel);
            sb.AppendFormat("堆栈级数: {0}\r\n", Stack);
            sb.AppendFormat("清RAM: {0}\r\n", IsCleanRam ? "是" : "否");
            sb.AppendFormat("入口文件: {0}\r\n", EntryFile);
            sb.Append("配置字:");
            if (ConfigValues != null)
            {
                for (int i = 0; i < ConfigValues.Length; i++)
                {
                    // Each configuration word is written as at least four hex digits after a
                    // space, so 0x3F2 prints as 03F2.
                    sb.AppendFormat(" {0:X4}", ConfigValues[i]);
                }
            }
            sb.Append("\r\n");
            // Files appear in GetFiles order: the root folder's files first, then each subfolder
            // depth-first.
            List<IDEDocument> files = GetFiles(null, null, null);
            sb.AppendFormat("文件({0}):\r\n", files.Count);
            for (int i = 0; i < files.Count; i++)
            {
                sb.AppendFormat("    {0}\r\n", files[i].Path);
            }
            return sb.ToString();
        }
    }
}
