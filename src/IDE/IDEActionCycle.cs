namespace IDE
{
    /// <summary>
    /// 项目/文件操作事件的触发时机
    /// </summary>
    public enum IDEActionCycle
    {
        /// <summary>
        /// 操作完成之后
        /// </summary>
        AFTER
    }
}
