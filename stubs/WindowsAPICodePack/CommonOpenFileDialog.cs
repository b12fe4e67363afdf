// Stand-in for the WindowsAPICodePack library (Microsoft.WindowsAPICodePack.Dialogs): the open dialog, used
// as a folder picker through a FolderBrowserDialog.
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None,
        Ok,
        Cancel
    }

    public class CommonOpenFileDialog
    {
        /// <summary>
        /// 为true时选择文件夹，否则选择文件
        /// </summary>
        public bool IsFolderPicker { get; set; }
        public string Title { get; set; }
        public string InitialDirectory { get; set; }

        /// <summary>
        /// 选中的文件夹（或文件）的完整路径
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// FileName changes only on Ok, so after Cancel or before any dialog it keeps its old value
        /// or null, where the library's FileName throws InvalidOperationException.
        /// </summary>
        public CommonFileDialogResult ShowDialog()
        {
            if (IsFolderPicker)
            {
                using (FolderBrowserDialog dlg = new FolderBrowserDialog())
                {
                    dlg.Description = Title;
                    dlg.SelectedPath = InitialDirectory ?? "";
                    if (dlg.ShowDialog() != DialogResult.OK)
                    {
                        return CommonFileDialogResult.Cancel;
                    }
                    FileName = dlg.SelectedPath;
                    return CommonFileDialogResult.Ok;
                }
            }
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Title = Title;
                dlg.InitialDirectory = InitialDirectory ?? "";
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }
                FileName = dlg.FileName;
                return CommonFileDialogResult.Ok;
            }
        }
    }
}
