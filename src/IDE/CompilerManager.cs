/*
 * Drives one compile of a project and reports its outcome. StartCompile fills in the
 * configuration, makes sure a chip is chosen, asks that chip for a compiler matching the project's
 * language, configuration and output kind, sets itself as the compiler's Manager and starts the
 * build. OnCompileFinished later forwards the result to the compiler and the project, then either
 * prints checksums or removes the output file, and finally records Success. CurrentCompiler and
 * CurrentProject carry the state between these two calls, and every message passes through
 * ShowMessage.
 */
using System;
using System.Windows.Forms;
using System.IO;
using RedirectDll;
namespace IDE
{
    public class CompilerManager
    {
        /// <summary>
        /// 获取或者设置是否编译成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 获取或者设置当前编译器
        /// </summary>
        public RtRedirector CommandExe { get; set; }

        /// <summary>
        /// 获取可执行文件所在的路径
        /// </summary>
        public string ExecutablePath { get; private set; }
        public AbstractCompiler CurrentCompiler
        {
            get;
            private set;
        }
        /// <summary>
        /// 获取或者设置当前编译的项目
        /// </summary>
        public Project CurrentProject { get; set; }

        /// <summary>
        /// Raised by ShowMessage after the text has gone to the IDE info output; with no
        /// subscribers, only the info output receives it.
        /// </summary>
        public event EventHandler<CompileManagerMessageEventArgs> OnCompileManagerMessage;
        /// <summary>
        /// 获取或者设置当前编译的配置类型
        /// </summary>
        public string CompileConfiguration { get; set; }
        /// <summary>
        /// IDE主窗体
        /// </summary>
        public FormMain MainForm { get; set; }

        public CompilerManager()
        {
            CommandExe = new RtRedirector();
        }

        public void ShowMessage(string msg)
        {
            IDEGlobal.InfoOutput(msg);

            if (OnCompileManagerMessage != null)
            {
                OnCompileManagerMessage(this, new CompileManagerMessageEventArgs(msg));
            }
        }
        public bool StartCompile(Project project)
        {
            if (project == null)
            {
                return false;
            }
            project.Configuration = CompileConfiguration;
            this.CurrentProject = project;
            ExecutablePath = Path.GetDirectoryName(Application.ExecutablePath);
            IDEGlobal.InfoOutput("Start Compile:CurrentDirectory :" + Environment.CurrentDirectory);
            IDEGlobal.InfoOutput("Start Compile:ExecutablePath :" + ExecutablePath);
            // Success is cleared before the build and stays false until OnCompileFinished copies
            // CompileResult, so a failed compiler lookup leaves it false.
            Success = false;
            this.ShowMessage(string.Format("Project : {0}\r\n", project.ProjectPath));
            // A missing or empty chip name asks the main window to choose a chip, so MainForm must
            // be set for such projects; the compiler lookup right after reads project.CurChip.
            if (project.CurChip == null || project.CurChip.Name == null || project.CurChip.Name == "")
            {
                MainForm.DoChangeChip(project);
            }
            string deduceLanguageType = project.GetDeduceLanguageType();
            // Any output type other than CCS, not only LIB, asks for the "lib" variant of the
            // compiler.
            AbstractCompiler appCompiler = project.CurChip.GetCompiler(deduceLanguageType, this.CompileConfiguration, (project.PrjOutputType == ProjectOutputType.CCS) ? "ccs" : "lib");

            CurrentCompiler = appCompiler;
            if (appCompiler != null)
            {
                IDEGlobal.DebugOutput(appCompiler.CurCompilerItemInfo.ToString());
                appCompiler.Manager = this;

                CompileEventArgs compileEventArg = new CompileEventArgs();
                compileEventArg.CompileProject = project;
                compileEventArg.Compiler = appCompiler;
                compileEventArg.CompileConfiguration = this.CompileConfiguration;
                this.CurrentProject.OnCompileStart(compileEventArg);
                return appCompiler.Compile(project);
            }
            else
            {
                this.ShowMessage("没有找到适合的编译器，无法编译该项目");
            }

            return false;
        }


        /// <summary>
        /// 编译处理完毕后通知Manager 编译结果
        /// </summary>
        /// <param name="e"></param>
        public void OnCompileFinished(CompileEventArgs e)
        {
            // The Event Come From Compiler
            e.Compiler = CurrentCompiler;
            // Needs a prior StartCompile that found a compiler, because CurrentCompiler and
            // CurrentProject are dereferenced without a null check. e.Compiler is overwritten
            // first, so both receivers see the same compiler.
            CurrentCompiler.OnCompileFinished(e);

            // SET CurentPrject 同步
            CurrentProject.OnCompileFinished(e);
            if (e.CompileResult == true)
            {
                if (e.CompileProject.PrjOutputType == ProjectOutputType.CCS)
                {
                    int romSize = e.CompileProject.CurChip.UserRomSize;

                    // Both checksums are printed as hex with at least four digits, so 0x1A2B shows
                    // as 1A2B and 0x12345 as 12345.
                    byte[] code = CcsFile.GetCode(e.CcsPath, romSize).Item1;
                    byte[] config = CcsFile.GetChipConfigword(e.CcsPath);
                    uint codeChkSum = IDEGlobal.CalculateChksum(code);
                    uint configChkSum = IDEGlobal.CalculateChksum(config);
                    this.ShowMessage(string.Format("CheckSum:{0:X4}---{1:X4}\r\n", codeChkSum, configChkSum));
                    this.ShowMessage("ccs file created successfully\r\n");
                }
                else if (e.CompileProject.PrjOutputType == ProjectOutputType.LIB)
                {
                    this.ShowMessage("lib file created successfully\r\n");
                }
                this.ShowMessage("compile success\r\n");
            }
            else
            {
                // A failed build deletes any ccs file at CcsPath, so an older image is not left
                // under that name. File.Exists returns false for a null path, so nothing is
                // deleted then.
                if (File.Exists(e.CcsPath) == true)
                {
                    File.Delete(e.CcsPath);
                }
                this.ShowMessage("compile failed\r\n");
            }
            Success = e.CompileResult;
        }

    }
}
