/*
 * Defines what a concrete compiler must provide. Compile starts a build for a project and returns
 * whether it was started, GetMessageLocation turns one output line into a (file, type, line)
 * tuple, and OnCompileFinished is a hook a subclass may override.
 */
using System;
using IDE.Src;

namespace IDE
{
    /// <summary>
    /// 编译器基类:Chip.GetCompiler创建并设置编译项,CompilerManager调用Compile并在结束时通知OnCompileFinished
    /// </summary>
    public abstract class AbstractCompiler
    {
        /// <summary>
        /// 编译器名字
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// 芯片文件中选中的编译项
        /// </summary>
        public CompilerItemInfo CurCompilerItemInfo { get; set; }

        public CompilerManager Manager { get; set; }

        /// <summary>
        /// 编译结果使用的堆栈级数
        /// </summary>
        public int UsedStatck { get; protected set; }

        /// <summary>
        /// 开始编译(命令在后台执行,结束后CompilerManager.OnCompileFinished被调用)
        /// </summary>
        public abstract bool Compile(Project project);

        /// <summary>
        /// 从编译器输出的一行中取出(文件,类型,行号);不是错误或警告时返回null
        /// </summary>
        public abstract Tuple<string, string, int> GetMessageLocation(string srcMsg);

        /// <summary>
        /// Does nothing by default, so a subclass overrides it only when it needs the finished
        /// build's results.
        /// </summary>
        public virtual void OnCompileFinished(CompileEventArgs e)
        {
        }
    }
}
