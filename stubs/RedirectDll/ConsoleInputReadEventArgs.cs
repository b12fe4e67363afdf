// Stand-in for the RedirectDll library: one line a command wrote to stdout or stderr.
using System;

namespace RedirectDll
{
    public class ConsoleInputReadEventArgs : EventArgs
    {
        /// <summary>
        /// 一行输出，不含换行符
        /// </summary>
        public string Data { get; private set; }

        public ConsoleInputReadEventArgs(string data)
        {
            Data = data;
        }
    }
}
