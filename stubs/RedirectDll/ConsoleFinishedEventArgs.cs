// Stand-in for the RedirectDll library: the result of running a whole command list.
using System;

namespace RedirectDll
{
    public class ConsoleFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// 每个非IgnoreErr的命令都返回0时为true
        /// </summary>
        public bool Success { get; private set; }

        public ConsoleFinishedEventArgs(bool success)
        {
            Success = success;
        }
    }
}
