/*
 * Carries one build's project, compiler, configuration, result and parsed error and warning
 * locations between compile start and finish.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace IDE
{
    /// <summary>
    /// 编译开始和结束时的参数
    /// </summary>
    public class CompileEventArgs : EventArgs
    {
        public Project CompileProject { get; set; }
        public AbstractCompiler Compiler { get; set; }
        public string CompileConfiguration { get; set; }
        public bool CompileResult { get; set; }

        /// <summary>
        /// 编译输出的错误和警告:(文件,类型,行号)
        /// </summary>
        public List<Tuple<string, string, int>> Messages { get; set; }

        /// <summary>
        /// 生成的CCS文件:输出目录\项目名.ccs
        /// </summary>
        public string CcsPath
        {
            get
            {
                // Must match the path that AbstractDebuger.StartDownLoad opens, since the debugger
                // downloads this file.
                return CompileProject.OutputDir + "\\" + Path.GetFileNameWithoutExtension(CompileProject.ProjectPath) + ".ccs";
            }
        }

        public CompileEventArgs()
        {
            // Starts empty so handlers can add messages without a null check.
            Messages = new List<Tuple<string, string, int>>();
        }
    }
}
