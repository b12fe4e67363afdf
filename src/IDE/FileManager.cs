/*
 * Wraps a ProjectFolder and exposes its path as DiskDirectory. Reading it gives null while no
 * folder is set, and writing it creates the folder on first use.
 */
namespace IDE
{
    /// <summary>
    /// 项目中的一个文件夹节点,对应磁盘上的一个目录
    /// </summary>
    public class FileManager
    {
        /// <summary>
        /// 项目文件夹 (保存在项目文件中的folder)
        /// </summary>
        public ProjectFolder Folder { get; set; }

        /// <summary>
        /// 对应的磁盘目录,即Folder.FolderPath
        /// </summary>
        public string DiskDirectory
        {
            get
            {
                return (Folder != null) ? Folder.FolderPath : null;
            }
            set
            {
                if (Folder == null)
                {
                    Folder = new ProjectFolder();
                }
                Folder.FolderPath = value;
            }
        }
    }
}
