/*
 * Drives an external compiler toolchain and checks its results. Compile takes the install folder
 * from settings and builds the argument string from the configured option and the build
 * configuration. It queues the pre-actions, the compiler and the post-actions in the shared
 * Manager.CommandExe list, then runs them. GetMessageLocation turns an output line into file, kind
 * and line number. OnCompileFinished fails the build if the output mentions Lite Mode. For CCS
 * output it also reads the .lst listing for main's hardware stack depth and fails the build if
 * that depth exceeds the project's stack limit.
 */
using System;
using System.Collections.Generic;
using RedirectDll;
using System.IO;
using IDE.Src;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace IDE
{
    public class CompilerPicc : AbstractCompiler
    {
        public CompilerPicc()
        {
            Name = "cc1";
        }

        /// <summary>
        /// Returns (file, kind, line), or null when the message does not match the pattern. For
        /// example, "error:foo.c(12):(3)" gives ("foo.c", "error", 12); the fourth group is
        /// captured but not used.
        /// </summary>
        public override Tuple<string, string, int> GetMessageLocation(string srcMsg)
        {
            string kind = "";
            int line = 0;

            string  regErrorPattern = "^(warnning|error):([\\s\\S]+)\\((\\d+)\\):\\((\\d+)\\)";

            Tuple<string, string, int> location = null;

            Match m = Regex.Match(srcMsg, regErrorPattern);
            if (m.Success)
            {
                string fileName = m.Groups[2].Value;
                int.TryParse(m.Groups[3].Value, out line);
                kind = m.Groups[1].Value.ToLower();
                location = new Tuple<string, string, int>(fileName, kind, line);
            }
            return location;
        }

        public override bool Compile(Project project)
        {
            string compilerArgs = "";

            ExpandableParameter ep = new ExpandableParameter(project);

            ep.CompilerPath = AppSettingsLoader.GetProperty("picc-path");

            // The executable is checked under the configured folder before any command is queued,
            // so nothing runs when it is absent.
            if (!File.Exists(ep.CompilerPath + "\\bin\\picc.exe"))
            {
                throw new Exception("PICC编译器没有安装或路径设置不正确,请安装PICC编译器，并在[选项]->[设置]->[PICC编译器]菜单中设置PICC路径,路径选择9.83文件夹即可，PICC编译器在软件根目录下面");
            }

            //执行编译器,编译程序
            compilerArgs += ep.GetExpandedParameterString(CurCompilerItemInfo.Option) + " ";

            // The comparison ignores case. Debug passes the literal "debug", release passes
            // project.OptLevel, and any other configuration adds no --OPT argument.
            if (Manager.CompileConfiguration.ToLower() == "debug")
            {
                compilerArgs += string.Format("--OPT={0}  ", "debug");
            }
            else if (Manager.CompileConfiguration.ToLower() == "release")
            {
                compilerArgs += string.Format("--OPT={0}  ", project.OptLevel);
            }
            IDEGlobal.DebugOutput(compilerArgs + "\r\n");

            // The list is shared, so it is cleared to drop commands left from an earlier build.
            // The queue order is pre-actions, then compiler, then post-actions.
            Manager.CommandExe.cmdList.Clear();
            Command sCmd = null;

            for (int i = 0; i < CurCompilerItemInfo.ActionBeforeList.Count; i++)
            {
                sCmd = new Command();
                sCmd.Cmd = ep.GetExpandedParameterString(CurCompilerItemInfo.ActionBeforeList[i].CommandPath);
                sCmd.IgnoreErr = CurCompilerItemInfo.ActionBeforeList[i].IgnoreErr;
                IDEGlobal.InfoOutput("Command:" + sCmd.Cmd);
                // The check runs on the expanded path. A missing file throws before ExeCommands,
                // so a partly filled list is never executed.
                if (!File.Exists(sCmd.Cmd))
                {
                    throw new Exception(string.Format("文件{0}没有找到,停止编译", sCmd.Cmd));
                }
                sCmd.Arguments = ep.GetExpandedParameterString(CurCompilerItemInfo.ActionBeforeList[i].Option);
                Manager.CommandExe.cmdList.Add(sCmd);
                IDEGlobal.InfoOutput("argument:" + sCmd.Arguments);
            }

            // The compiler command leaves IgnoreErr at its default and receives the arguments
            // built above.
            sCmd = new Command();
            sCmd.Cmd = ep.GetExpandedParameterString(CurCompilerItemInfo.CommandPath);
            IDEGlobal.InfoOutput("Compile EXE:" + sCmd.Cmd);
            if (!File.Exists(sCmd.Cmd))
            {
                throw new Exception(string.Format("文件{0}没有找到,停止编译", sCmd.Cmd));
            }
            sCmd.Arguments = compilerArgs;
            Manager.CommandExe.cmdList.Add(sCmd);
            IDEGlobal.InfoOutput("argument:" + sCmd.Arguments);

            for (int i = 0; i < CurCompilerItemInfo.ActionAfterList.Count; i++)
            {
                sCmd = new Command();
                sCmd.Cmd = ep.GetExpandedParameterString(CurCompilerItemInfo.ActionAfterList[i].CommandPath);
                sCmd.IgnoreErr = CurCompilerItemInfo.ActionAfterList[i].IgnoreErr;
                IDEGlobal.InfoOutput("Command:" + sCmd.Cmd);
                if (!File.Exists(sCmd.Cmd))
                {
                    throw new Exception(string.Format("文件{0}没有找到,停止编译", sCmd.Cmd));
                }
                sCmd.Arguments = ep.GetExpandedParameterString(CurCompilerItemInfo.ActionAfterList[i].Option);
                Manager.CommandExe.cmdList.Add(sCmd);
                IDEGlobal.InfoOutput("argument:" + sCmd.Arguments);
            }
            // Runs every queued command in list order. This method then returns true without
            // inspecting the outcome here.
            Manager.CommandExe.ExeCommands();
            return true;
        }

        public override void OnCompileFinished(CompileEventArgs e)
        {
	        // Searches the whole output text for "lite mode", ignoring case. A hit shows an error
	        // dialog, marks the build failed, and skips the stack check.
	        if(Manager.MainForm.GetAllOutputText().ToLower().IndexOf("Lite Mode".ToLower()) > 0)
	        {
                MessageBox.Show("PICC编译器模式不正确，请重新安装或破解为Pro Mode后再编译", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		        e.CompileResult = false;
                return;
	        }

            // The listing path comes from CcsPath with its extension replaced, e.g. out.ccs
            // becomes out.lst.
            if (e.CompileResult  && e.CompileProject.PrjOutputType == ProjectOutputType.CCS)
            {
                string[] lines = System.IO.File.ReadAllLines(Path.ChangeExtension(e.CcsPath, ".lst"));
                for (int i = 0; i < lines.Length; i++)
                {
                    // Lines are skipped until the banner for function _main, and scanning resumes
                    // from that line.
                    if (!Regex.Match(lines[i], "^\\s*\\d+\\s;;\\s\\*+\\sfunction\\s_main\\s\\*+").Success)
                        continue;

                    for (int j = i; j < lines.Length; j++)
                    {
                        Match m;

                        //0027;;				Hardware stack levels required when called:    0 
                        m = Regex.Match(lines[j], "^\\s+(\\d+)\\s+;;\\s+Hardware stack levels required when called:\\s+(\\d+)");
                        // The first matching line after the banner gives main's stack depth. For
                        // example, if the line reports 5 and project.Stack is 4, the CCS file is
                        // deleted, the build fails, and an overflow error is shown.
                        if (m.Success)
                        {
                            int ss = 0;
                            int.TryParse(m.Groups[2].Value, out ss);
                            UsedStatck = ss;
                            if (UsedStatck > e.CompileProject.Stack)
                            {
                                System.IO.File.Delete(e.CcsPath);
                                e.CompileResult = false;
                                Manager.ShowMessage(string.Format("error:Stack overflow,used:{0},Max:{1}\r\n",UsedStatck,e.CompileProject.Stack));
                            }
                            // Returns after the first match whether or not it overflowed, so later
                            // lines are never examined.
                            return;
                        }
                    }
                }
            }
        }
    }
}
