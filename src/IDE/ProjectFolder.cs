/*
 * A node in a folder tree: a path, its files and its nested folders. The constructor creates both
 * lists empty, so callers can add entries straight away.
 */
using System.Collections.Generic;
using System.Windows.Forms;
namespace IDE
{
    public class ProjectFolder
    {
        public string FolderPath { set; get; }
        public List<string> FileList { set; get; }
        public List<ProjectFolder> SubFolderList { set; get; }
        public ProjectFolder()
        {
            FileList = new List<string>();
            SubFolderList = new List<ProjectFolder>();
        }
    }
}
