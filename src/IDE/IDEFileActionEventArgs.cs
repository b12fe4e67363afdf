/*
 * Carries one project-manager event: what happened, at which stage of the action, whether it
 * succeeded, the project and its path, the files involved, and an extra value whose type depends
 * on the action.
 */
using System;
using System.Collections.Generic;

namespace IDE
{
    /// <summary>
    /// 项目管理器的事件参数
    /// </summary>
    public class IDEFileActionEventArgs : EventArgs
    {
        public IDEFileActionType ActionType { get; set; }
        public IDEActionCycle ActionCycle { get; set; }
        public bool Success { get; set; }
        public Project Project { get; set; }
        public string ProjectPath { get; set; }
        /// <summary>
        /// 相关文件的完整路径
        /// </summary>
        public List<string> Files { get; set; }
        /// <summary>
        /// 附加参数 - PROJECT_CHANGED时为bool(项目是否有修改)
        /// </summary>
        public object Param { get; set; }
    }
}
