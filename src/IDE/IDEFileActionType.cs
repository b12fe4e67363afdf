/*
 * Lists the project-manager actions reported through IDEFileActionEventArgs.ActionType; only
 * PROJECT_CHANGED defines a Param value, a bool.
 */
namespace IDE
{
    /// <summary>
    /// 项目管理器事件的操作类型
    /// </summary>
    public enum IDEFileActionType
    {
        OPEN,                       //打开项目,或打开文件(Files)
        ADD_PROJECT,                //添加已打开的项目
        CLOSE_PROJECT,              //关闭项目
        ADD_FILE,                   //添加文件
        REMOVE_FILE,                //移除文件
        REMOVE_ALL,                 //移除所有文件
        REMOVE_FOLDER,              //移除文件夹
        ACTIVE_PROJECT_CHANGED,     //当前项目改变
        PROJECT_CHANGED             //项目内容改变,Param为是否有修改(bool)
    }
}
