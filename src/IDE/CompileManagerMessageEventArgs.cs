/*
 * Wraps one text message, fixed at construction, for event handlers to display or log.
 */
using System;

namespace IDE
{
    /// <summary>
    /// CompilerManager输出的一条消息
    /// </summary>
    public class CompileManagerMessageEventArgs : EventArgs
    {
        public string Message { get; private set; }

        public CompileManagerMessageEventArgs(string msg)
        {
            Message = msg;
        }
    }
}
