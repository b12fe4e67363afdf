using System;

namespace IDE
{
    /// <summary>
    /// 调试开始和结束事件的参数
    /// </summary>
    public class DebugEventArgs : EventArgs
    {
    }
}
