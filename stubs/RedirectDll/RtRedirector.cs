// Stand-in for the RedirectDll library: runs a list of commands as real processes one after another on a
// background thread and passes on every line they write to stdout and stderr.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace RedirectDll
{
    public class RtRedirector
    {
        /// <summary>
        /// 待执行的命令，ExeCommands按顺序执行
        /// </summary>
        public List<Command> cmdList { get; private set; }

        /// <summary>
        /// 命令正在执行
        /// </summary>
        public bool Running { get; private set; }

        public event EventHandler<ConsoleInputReadEventArgs> OnStdOutputData;
        public event EventHandler<ConsoleInputReadEventArgs> OnStdErrorData;
        public event EventHandler<ConsoleFinishedEventArgs> OnFinishedAll;

        public RtRedirector()
        {
            cmdList = new List<Command>();
        }

        /// <summary>
        /// 立即返回；在后台线程上依次执行cmdList，遇到失败的命令（IgnoreErr除外）就停止，
        /// 最后发出OnFinishedAll。所有事件都在该后台线程上发出。
        /// </summary>
        public void ExeCommands()
        {
            List<Command> commands = new List<Command>(cmdList);
            Running = true;
            Thread thread = new Thread(() => RunAll(commands));
            thread.IsBackground = true;
            thread.Start();
        }

        private void RunAll(List<Command> commands)
        {
            bool success = true;
            foreach (Command cmd in commands)
            {
                if (RunOne(cmd) != 0 && !cmd.IgnoreErr)
                {
                    success = false;
                    break;
                }
            }
            Running = false;
            if (OnFinishedAll != null)
            {
                OnFinishedAll(this, new ConsoleFinishedEventArgs(success));
            }
        }

        /// <summary>
        /// 运行一个命令，逐行转发输出，返回进程的返回值（启动失败为-1）
        /// </summary>
        private int RunOne(Command cmd)
        {
            bool isWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            string fileName = isWindows ? cmd.Cmd : cmd.Cmd.Replace('\\', '/');

            ProcessStartInfo info = new ProcessStartInfo(fileName, cmd.Arguments ?? "");
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;

            // 两个读线程把行放进队列，由本线程按到达顺序发出事件；null表示该流结束
            BlockingCollection<Tuple<bool, string>> lines = new BlockingCollection<Tuple<bool, string>>();
            using (Process process = new Process())
            {
                process.StartInfo = info;
                try
                {
                    process.Start();
                }
                catch (Exception ex)
                {
                    RaiseLine(false, string.Format("{0}: {1}", fileName, ex.Message));
                    return -1;
                }
                StartReader(process.StandardOutput, true, lines);
                StartReader(process.StandardError, false, lines);

                int openStreams = 2;
                while (openStreams > 0)
                {
                    Tuple<bool, string> line = lines.Take();
                    if (line.Item2 == null)
                    {
                        openStreams--;
                    }
                    else
                    {
                        RaiseLine(line.Item1, line.Item2);
                    }
                }
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private void StartReader(StreamReader reader, bool isStdOut, BlockingCollection<Tuple<bool, string>> lines)
        {
            Thread thread = new Thread(() =>
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lines.Add(Tuple.Create(isStdOut, line));
                }
                lines.Add(Tuple.Create(isStdOut, (string)null));
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private void RaiseLine(bool isStdOut, string data)
        {
            EventHandler<ConsoleInputReadEventArgs> handler = isStdOut ? OnStdOutputData : OnStdErrorData;
            if (handler != null)
            {
                handler(this, new ConsoleInputReadEventArgs(data));
            }
        }
    }
}
