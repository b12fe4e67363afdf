/*
 * Carries one request from the find window to its handler: the action name and the SearchParam
 * built from the dialog's fields.
 */
using System;

namespace IDE.Src.GUIs
{
    /// <summary>
    /// 查找窗口的操作："FindNext", "ReplaceNext", "ReplaceAll", "FindInFiles"
    /// </summary>
    public class FindWindowActionEventArgs : EventArgs
    {
        public string Action { get; set; }
        public SearchParam Param { get; set; }

        public FindWindowActionEventArgs(string action, SearchParam param)
        {
            Action = action;
            Param = param;
        }
    }
}
