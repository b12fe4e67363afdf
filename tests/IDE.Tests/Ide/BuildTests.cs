using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IDE.Src.GUIs;
using IDE.Src.GUIs.DockForms;
using RedirectDll;
using Xunit;

namespace IDE.Tests.Ide
{
    [Collection("IDE")]
    public class BuildTests
    {
        private static IdeFixture Ide { get { return IdeProcess.Ide; } }

        /// <summary>
        /// The compiler sees three non-empty body lines here: "int a;", "a = 1;" and the closing
        /// "}". The "{" line is read before depth rises, so it is not counted. The result is two
        /// nops and a return: 0000 0000 0008.
        /// </summary>
        private const string Source = "void main()\n{\n    int a;\n    a = 1;\n}\n";

        /// <summary>Project > New Project answered as a user (name, folder, the shipped chip, C or asm); returns its folder.</summary>
        private static string NewProject(string name, string source, bool asm = false)
        {
            // The dialog answer must be registered before the click that opens the dialog; its
            // fields are found by their names.
            Dialogs.Expect(Dialogs.Form<FormNewProject>(dlg =>
            {
                ((TextBox)Dialogs.Field(dlg, "textName")).Text = name;
                ((TextBox)Dialogs.Field(dlg, "textFolder")).Text = Ide.Work;
                ((ComboBox)Dialogs.Field(dlg, "comboChip")).SelectedItem = "EMU8F100";
                ((RadioButton)Dialogs.Field(dlg, asm ? "radioAsm" : "radioC")).Checked = true;
            }));
            Ide.Click("menuProjectNewProject");
            string dir = Path.Combine(Ide.Work, name);
            // The source is written after the dialog closes, so the project folder Work/<name>
            // must already exist at this point.
            File.WriteAllText(Path.Combine(dir, asm ? "main.asm" : "main.c"), source);
            return dir;
        }

        private static CompilerManager Manager { get { return Ide.Main.CompilerManager; } }

        private static string Output { get { return Ide.Run(() => Ide.Main.GetAllOutputText()); } }

        private static bool Enabled(string field) { return ((ToolStripItem)Dialogs.Field(Ide.Main, field)).Enabled; }

        /// <summary>Clicks a build item, checks the build UI is disabled at once, waits until the build has ended.</summary>
        private static void Build(string item = "menuBuildBuild")
        {
            Ide.Run(() =>
            {
                ((ToolStripItem)Dialogs.Field(Ide.Main, item)).PerformClick();
                // The check runs inside the same Ide.Run as the click, so the click itself must
                // disable the build UI before any compiler process ends.
                Assert.False(Enabled("menuBuildRebuild") || Enabled("toolStripButtonBuild") || Enabled("toolStripButtonDownload")
                    || Ide.Get<ToolStripComboBox>("toolStripComboBoxProjectCompileVersion").Enabled);
            });
            // The build has ended only when both build items are enabled again and no command is
            // still running.
            Ide.WaitFor(() => Enabled("menuBuildBuild") && Enabled("toolStripButtonRebuild") && !Manager.CommandExe.Running);
        }

        private static void SetConfiguration(string text)
        {
            ToolStripComboBox combo = Ide.Get<ToolStripComboBox>("toolStripComboBoxProjectCompileVersion");
            Ide.Run(() => { combo.SelectedItem = text; });
        }

        /// <summary>Runs the compiler stand-in as the build ran it and ends the build with the output of a licensed PICC
        /// (Pro Mode), joined into the output window as the program does; lst, if given, replaces the listing.</summary>
        private static void GiveSuccessfulBuild(string lst = null)
        {
            // The compiler run is the last queued command of the build.
            Command cmd = Ide.Run(() => Manager.CommandExe.cmdList.Last());
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + cmd.Cmd.Replace('\\', '/') + "\" " + cmd.Arguments);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            Process p = Process.Start(psi);
            string stdout = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            Assert.Equal(0, p.ExitCode);
            Ide.Run(() =>
            {
                CompileEventArgs e = new CompileEventArgs();
                e.CompileProject = Manager.CurrentProject;
                e.CompileConfiguration = Manager.CompileConfiguration;
                // The IDE's result is replaced with success here, because the Lite Mode banner is
                // what made the IDE refuse the build.
                e.CompileResult = true;
                if (lst != null)
                {
                    File.WriteAllText(Path.ChangeExtension(e.CcsPath.Replace('\\', '/'), ".lst"), lst);
                }
                Ide.Main.MessageForm.FrmOutput.ClearMessage();
                // The whole stdout is rewritten, so the banner says Pro Mode. Each non-empty line
                // is shown separately with "\r\n", which the output assertions rely on.
                foreach (string line in stdout.Replace("Lite Mode", "Pro Mode").Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Ide.Main.MessageForm.ShowOutputString(line + "\r\n");
                }
                Manager.OnCompileFinished(e);
            });
        }

        // the byte sum of hex words, as the checksum adds them
        private static uint Sum(string[] words)
        {
            // Each word adds its low and high bytes. For example, "0008" gives 8 + 0 = 8, and
            // "3FFF" gives 0xFF + 0x3F = 0x13E.
            return (uint)words.Select(w => Convert.ToUInt16(w, 16)).Sum(v => (v & 0xFF) + (v >> 8));
        }

        [Fact]
        public void BuildRunsTheChipCompilerAndLiteModeIsRefused()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            string dir = NewProject("lite", Source);
            Build();

            Assert.Contains("PICC编译器模式不正确，请重新安装或破解为Pro Mode后再编译", Dialogs.Seen);
            string output = Output;
            Assert.Contains("Project : " + Path.Combine(dir, "lite" + Project.PRJ_EXT), output.Replace('\\', '/'));
            Assert.Contains("PICC stand-in compiler V1.0 (Lite Mode)", output);
            // the chip's default configuration word reached the compiler through $(ConfigWord)
            uint[] config = Ide.Run(() => Manager.CurrentProject.ConfigValues);
            Assert.Contains("Configuration words: " + string.Join(" ", config.Select(c => c.ToString("X4"))), output);
            Assert.EndsWith("compile failed", output);
            Assert.False(Ide.Run(() => Manager.Success));
            // the compiler wrote its files; the refused build deleted its .ccs
            Assert.True(File.Exists(Path.Combine(dir, "out", "lite.lst")));
            Assert.False(File.Exists(Path.Combine(dir, "out", "lite.ccs")));
            // A refused build still ran exactly one command, and that command carries the chip,
            // the debug optimisation and the quoted source path.
            string args = Ide.Run(() => Manager.CommandExe.cmdList.Single().Arguments);
            Assert.Contains("--chip=EMU8F100", args);
            Assert.Contains("--OPT=debug", args);
            Assert.Contains("main.c\"", args);
        }

        [Fact]
        public void BuildWithProModeOutputSucceedsWithChecksums()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            string dir = NewProject("pro", Source);
            Build("toolStripButtonBuild");
            GiveSuccessfulBuild();

            string ccs = Path.Combine(dir, "out", "pro.ccs");
            string[] lines = File.ReadAllLines(ccs);
            string[] code = lines.Single(l => l.StartsWith("CODE")).Split(' ').Skip(2).ToArray();
            string[] config = lines.Single(l => l.StartsWith("CONFIG")).Split(' ').Skip(1).ToArray();
            // These are the three words traced from Source: two nops and the return.
            Assert.Equal(new[] { "0000", "0000", "0008" }, code);
            // the image covers the chip's 1024 words; words not written are 3FFF
            uint codeSum = Sum(code) + (uint)(1024 - code.Length) * (0xFF + 0x3F);
            // With three words written, the checksum is 8 + 1021 × 0x13E, and the configuration
            // part is the byte sum of the CONFIG words.
            Assert.Contains(string.Format("CheckSum:{0:X4}---{1:X4}\r\nccs file created successfully\r\ncompile success", codeSum, Sum(config)), Output);
            Assert.True(Ide.Run(() => Manager.Success));
        }

        [Fact]
        public void SourceWithAnErrorFailsAndDoubleClickOpensTheLine()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            string dir = NewProject("bad", "void main()\n{\n    #error no clock set\n}\n");
            FormDocument doc = Ide.Run(() => Ide.Main.DocFormManager.ShowDocument(Path.Combine(dir, "main.c")));
            Build("menuBuildRebuild");
            // the open file gets the error mark; closed, a double-click on the error line opens it again at the line
            Assert.True(Ide.Run(() => doc.Editor.HasLineMark(3, ZGuiDoc.LineMark.Error)));
            Ide.Run(() => doc.Close());

            string output = Output;
            Assert.EndsWith("compile failed", output);
            Assert.False(Ide.Run(() => Manager.Success));
            Ide.Run(() =>
            {
                OutputListControl list = Ide.Main.MessageForm.FrmOutput;
                ListView view = (ListView)Dialogs.Field(list, "listViewOutput");
                ListViewItem item = view.Items.Cast<ListViewItem>().Single(i => i.Text.StartsWith("error:"));
                Assert.EndsWith("main.c(3):(4) no clock set", item.Text);
                // the user double-clicks the error line
                System.Drawing.Rectangle r = item.Bounds;
                // The private handler is called through reflection with a point 5 px inside the
                // item's left edge at its vertical middle, so the handler's hit test lands on the
                // error line.
                typeof(OutputListControl).GetMethod("listViewOutput_MouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(list, new object[] { view, new MouseEventArgs(MouseButtons.Left, 2, r.X + 5, r.Y + r.Height / 2, 0) });
                doc = Ide.Main.ActivateDocumentForm;
                Assert.Equal(Path.Combine(dir, "main.c"), doc.FilePath.Replace('\\', '/'));
                Assert.Equal(3, doc.Editor.CaretLine);
            });
        }

        [Fact]
        public void CompileConfigurationReachesTheCommandLineAndItsChangeAsksForARebuild()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            NewProject("conf", Source);
            // The project's OptLevel "speed" must appear as --OPT=speed under Release.
            Ide.Run(() => Ide.Main.PrjManager.CurProject.OptLevel = "speed");
            SetConfiguration("Release");
            Build("toolStripButtonRebuild");
            Assert.Contains("--OPT=speed", Ide.Run(() => Manager.CommandExe.cmdList.Single().Arguments));
            SetConfiguration("Compatible");
            Build();
            // Each build replaces the command list, so Single() reads this build's command.
            // Compatible passes no --OPT at all.
            Assert.DoesNotContain("--OPT", Ide.Run(() => Manager.CommandExe.cmdList.Single().Arguments));
            Assert.Equal("Compatible", Ide.Run(() => Manager.CurrentProject.Configuration));

            // A successful Compatible build followed by a switch to Debug must refuse the download
            // and ask for a rebuild.
            GiveSuccessfulBuild();
            Assert.True(Ide.Run(() => Manager.Success));
            SetConfiguration("Debug");
            Ide.Click("toolStripButtonDownload");
            Assert.Equal("修改了编译配置后必须重新编译才能进行下载", Dialogs.LastMessage);
        }

        [Fact]
        public void StackCheckComparesMainsLevelsWithTheProjectStack()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            string dir = NewProject("stack", Source);
            Build();
            // The new project allows 8 stack levels, which is the Max in the overflow message
            // below.
            Assert.Equal(8, Ide.Run(() => Manager.CurrentProject.Stack));
            string levels = " {0} ;;\t\tHardware stack levels required when called: {1}\n";
            string lst = " 1 ;; *** function _isr ***\n" + string.Format(levels, 2, 12) + " 3 ;; *** function _main ***\n"
                + string.Format(levels, 4, "{0}") + string.Format(levels, 5, 30);
            // levels before main's header and after its first line do not count; as many as the project allows pass
            GiveSuccessfulBuild(string.Format(lst, 8));
            Assert.EndsWith("compile success", Output);
            Assert.True(Ide.Run(() => Manager.Success));

            // A level of 9 against a stack of 8 fails the build and deletes the .ccs.
            GiveSuccessfulBuild(string.Format(lst, 9));
            Assert.Contains("error:Stack overflow,used:9,Max:8\r\ncompile failed", Output);
            Assert.False(Ide.Run(() => Manager.Success));
            Assert.False(File.Exists(Path.Combine(dir, "out", "stack.ccs")));
        }

        [Fact]
        public void BuildAndDownloadRefuseWhatCannotBeBuilt()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            // With no project open the build is refused, and with no successful build the download
            // is refused.
            Ide.Click("menuBuildBuild");
            Assert.Equal("请打开项目后再编译", Dialogs.LastMessage);
            Ide.Click("toolStripButtonDownload");
            Assert.Equal("程序没有编译成功，无法进行下载", Dialogs.LastMessage);

            // the chip has no asm compiler: nothing runs and the build UI comes back
            NewProject("asm", " nop\n", true);
            Ide.Click("menuBuildBuild");
            Assert.Contains("没有找到适合的编译器，无法编译该项目", Output);
            // An empty command list shows that no compiler was started for the asm project.
            Assert.Equal(0, Ide.Run(() => Manager.CommandExe.cmdList.Count));
            Assert.True(Ide.Run(() => Enabled("menuBuildBuild") && Enabled("toolStripButtonDownload")));

            // a picc-path without picc.exe stops the build before anything runs
            NewProject("nopicc", Source);
            // Work contains no picc.exe, so the compiler path check fails.
            AppSettingsLoader.SetProperty("picc-path", Ide.Work);
            Ide.Click("toolStripButtonBuild");
            Assert.StartsWith("PICC编译器没有安装或路径设置不正确", Dialogs.LastMessage);
            // After the check fails, the build UI is enabled again and no command is running.
            Assert.True(Ide.Run(() => Enabled("menuBuildBuild") && !Manager.CommandExe.Running));
        }
    }
}
