/*
 * Holds the full path of one project file and can create that file on disk as an empty file,
 * making any missing parent directories first.
 */
using System.IO;

namespace IDE
{
    /// <summary>
    /// 项目中的一个文件
    /// </summary>
    public class IDEDocument
    {
        /// <summary>
        /// 文件的完整路径
        /// </summary>
        public string Path { get; private set; }

        public IDEDocument(string path)
        {
            Path = path;
        }

        /// <summary>
        /// 在磁盘上新建空文件,目录不存在时一并创建;文件已存在时保持原样
        /// </summary>
        public void CreateFile()
        {
            if (File.Exists(Path))
            {
                return;
            }
            string dir = System.IO.Path.GetDirectoryName(Path);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // A bare file name has no directory part, so no directory is created and the empty
            // file is written to the current working directory.
            File.WriteAllBytes(Path, new byte[0]);
        }
    }
}
