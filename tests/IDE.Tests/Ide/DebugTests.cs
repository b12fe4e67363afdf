/*
 * Drives the running IDE through its menus and toolbar buttons against the emulated device. The
 * tests check that download, the debugging commands, breakpoints and the debug windows reach the
 * device and are marked back in the editors. Each test first makes a project with NewBuiltProject:
 * it creates the project through the New Project dialog, compiles Source with picc.exe under mono,
 * and sets the compiler manager's Success flag so that downloads are accepted. Download answers
 * update prompts and checks the result message, and AssertPC waits until the source editor and the
 * disassembly window both mark the expected line. A Dialogs.Expect handler must be queued before
 * the click that opens its dialog.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Emulator;
using IDE.Src;
using IDE.Src.GUIs;
using IDE.Src.GUIs.DockForms;
using ZGuiDoc;
using Xunit;

namespace IDE.Tests.Ide
{
    /// <summary>
    /// Tests in this xUnit collection are not run in parallel, because they share one IDE process
    /// and one emulated device.
    /// </summary>
    [Collection("IDE")]
    public class DebugTests
    {
        private static IdeFixture Ide { get { return IdeProcess.Ide; } }
        private static EmulatorDevice Device { get { return EmulatorDevice.Device; } }
        /// <summary>
        /// The disassembly form is looked up on every access, so the property always returns the
        /// editor of the current form.
        /// </summary>
        private static EditorControl Disassembly { get { return Ide.Get<FormDisassembly>("_disassemblyForm").Editor; } }

        // main comes first: lines 7..11 are addresses 0..4 (line 8 calls sub), sub's lines 3..4 are addresses 5..6
        private const string Source = "void sub(void)\n{\n    PORTB = 2;\n}\nvoid main(void)\n{\n    PORTA = 1;\n    sub();\n    PORTA = 3;\n    while (1);\n}\n";

        /// <summary>A new EMU8F100 C project built by the compiler stand-in (run as the chip's compiler item runs it;
        /// the IDE refuses its Lite Mode build) and marked as built.</summary>
        private static string NewBuiltProject(string name)
        {
            // The handler fills in the name, folder and chip when the dialog opens, so it has to
            // be queued before the menu click below.
            Dialogs.Expect(Dialogs.Form<FormNewProject>(d =>
            {
                ((TextBox)Dialogs.Field(d, "textName")).Text = name;
                ((TextBox)Dialogs.Field(d, "textFolder")).Text = Ide.Work;
                ((ComboBox)Dialogs.Field(d, "comboChip")).SelectedItem = "EMU8F100";
            }));
            Ide.Click("menuProjectNewProject");
            // The source goes into main.c inside the folder the dialog created, which is named
            // after the project.
            string main = Path.Combine(Ide.Work, name, "main.c");
            File.WriteAllText(main, Source);
            // The config word is formatted as four hex digits (0x3F7A gives --config=3F7A). The
            // output path out/<name>.ccs is where download looks for its input, which is why
            // deleting the out folder makes a download fail.
            ProcessStartInfo psi = new ProcessStartInfo("mono", string.Format("\"{0}\" --chip=EMU8F100 \"--config={1:X4}\" \"-o{2}\" \"{3}\"",
                Path.Combine(AppSettingsLoader.GetProperty("picc-path"), "bin", "picc.exe"), Ide.Run(() => Ide.Main.PrjManager.CurProject.ConfigValues[0]),
                Path.Combine(Ide.Work, name, "out", name + ".ccs"), main));
            // With shell execute off, Process.Start runs mono directly and can wait on it.
            psi.UseShellExecute = false;
            using (Process p = Process.Start(psi))
            {
                // The build must have finished with exit code 0 before the project is marked as
                // built; otherwise a download would read a missing or partial .ccs file.
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
            // Without this flag the IDE refuses to download, as the last test in this class shows.
            Ide.Run(() => { Ide.Main.CompilerManager.Success = true; });
            return main;
        }

        /// <summary>Downloads through a menu item or button, answering any update prompt Yes.</summary>
        private static void Download(string item)
        {
            // The assignment sits inside the expression, so any FormUpdatePrompt is answered Yes
            // and accepted, while every other form returns false and is left to other handlers.
            // This default stays installed after the call.
            Dialogs.Default = f => f is FormUpdatePrompt && (f.DialogResult = DialogResult.Yes) == DialogResult.Yes;
            Ide.Click(item);
            // Download reports its result in a message box, and LastMessage holds that box's text.
            Assert.Equal("下载成功", Dialogs.LastMessage);
        }

        private static FormDocument Open(string path) { return Ide.Run(() => Ide.Main.DocFormManager.ShowDocument(path)); }
        /// <summary>
        /// The document is shown first so that GotoLine moves the caret in the active editor, which
        /// the cursor and breakpoint commands act on.
        /// </summary>
        private static void Caret(FormDocument doc, int line) { Ide.Run(() => { Ide.Main.DocFormManager.ShowDocument(doc.FilePath); doc.Editor.GotoLine(line, 0); }); }

        /// <summary>The device's PC, marked in the source document and in the disassembly window (line n = address n-1).</summary>
        private static void AssertPC(FormDocument doc, int line, uint pc)
        {
            // Exactly one PC mark must appear. WaitFor is used because the mark is set only after
            // the device has stopped.
            Ide.WaitFor(() => doc.Editor.GetMarkedLines(LineMark.PC).SequenceEqual(new[] { line }));
            Assert.Equal(pc, Device.PC);
            Ide.WaitFor(() => Disassembly.GetMarkedLines(LineMark.PC).SequenceEqual(new[] { (int)pc + 1 }));
        }

        private static bool DebugWindowsShown()
        {
            // The check passes only when all four dock windows are visible. The dock manager and
            // the dockWnd fields are private, so they are read by reflection.
            return new[] { "Sfr", "Ram", "Watch", "Disassembly" }.All(w => ((ZDockManager.DockManager)Dialogs.Field(Ide.Main, "dockManager"))
                .IsWindowVisible((ZDockManager.DockableWindow)Dialogs.Field(Ide.Main, "dockWnd" + w)));
        }

        /// <summary>Types into a grid cell: edit, text, Enter.</summary>
        private static void Edit(DataGridView grid, int row, int column, string text)
        {
            // EndEdit commits the typed text just as pressing Enter would, so the grid's write
            // handling runs before Ide.Run returns.
            Ide.Run(() => { grid.CurrentCell = grid.Rows[row].Cells[column]; grid.BeginEdit(true); grid.EditingControl.Text = text; grid.EndEdit(); });
        }

        /// <summary>A left click on a line of an editor's icon bar or text box, sent as the window system sends it.</summary>
        private static void ClickLine(EditorControl editor, string part, int line)
        {
            Ide.Run(() =>
            {
                // GetVisibleLines fills its three out parameters into this array.
                object[] v = new object[3];     // first visible line, its y, line height
                typeof(EditorControl).GetMethod("GetVisibleLines", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editor, v);
                Control c = (Control)Dialogs.Field(editor, part);
                System.IntPtr pos = (System.IntPtr)(((int)v[1] + (line - (int)v[0]) * (int)v[2] + (int)v[2] / 2) << 16 | 4);
                MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
                // A wParam of 1 marks the left button as held. A down message followed by an up
                // message makes the control see a complete click.
                wndProc.Invoke(c, new object[] { Message.Create(c.Handle, 0x0201, (System.IntPtr)1, pos) });      // WM_LBUTTONDOWN
                wndProc.Invoke(c, new object[] { Message.Create(c.Handle, 0x0202, System.IntPtr.Zero, pos) });    // WM_LBUTTONUP
            });
        }

        [Fact]
        public void DownloadWritesTheChipImageTheCodeAndTheConfigWord()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            NewBuiltProject("dl");
            Download("toolStripButtonDownload");
            // the emulator lacked the chip: its image (firmware/newbin/0201_8000_0001.bin, version 1) went through the update library
            byte[] count = new byte[2];
            // ID_MAX sizes the array, and the library puts the number of entries it filled into
            // count[0].
            uint[] idVers = new uint[DebugDevice.ID_MAX];
            DeviceUpdateDll.GetCurEmulatorBinVersion(count, idVers);
            Assert.Equal(new uint[] { 0x10201 }, idVers.Take(count[0]));
            Assert.Equal(0x0201, Device.ChipId);
            // The code words on the device match the start of the build output for Source.
            Assert.Equal(new ushort[] { 0x0000, 0x2005, 0x0000, 0x0000, 0x0008, 0x0000, 0x0008, 0x3FFF }, Device.Code.Take(8));
            // The device's first config word equals the project value that was passed to the
            // compiler.
            Assert.Equal(Ide.Run(() => Ide.Main.PrjManager.CurProject.ConfigValues[0]), Device.ConfigWords[0]);
            Assert.IsType<DebugerPicc>(Ide.Main.Debuger);
        }

        [Fact]
        public void DebugSessionRunsStepsAndMarksThePC()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            string main = NewBuiltProject("dbg");
            ToolStripItem run = Ide.Get<ToolStripItem>("menuDebugRun"), stepIn = Ide.Get<ToolStripItem>("toolStripButtonStepIn");
            // Before a session, Run and Step In are disabled and the debug windows are hidden.
            Assert.False(Ide.Run(() => run.Enabled || stepIn.Enabled || DebugWindowsShown()));
            Download("menuDebugStartDebug");
            Assert.True(Ide.Run(() => run.Enabled && stepIn.Enabled && DebugWindowsShown()));
            FormDocument doc = Ide.Run(() => Ide.Main.DocFormManager.FindDocumentForm(main));     // opened at the PC
            AssertPC(doc, 7, 0);
            Ide.Click("menuDebugStepIn");
            AssertPC(doc, 8, 1);
            Ide.Click("toolStripButtonStepOver");       // over the call of sub
            AssertPC(doc, 9, 2);
            Ide.Click("menuDebugReset");
            AssertPC(doc, 7, 0);
            Caret(doc, 3);
            Ide.Click("menuDebugRunToCursor");
            AssertPC(doc, 3, 5);
            Ide.Click("menuDebugStepOut");              // through sub's return
            AssertPC(doc, 7, 0);
            Ide.Click("menuDebugRun");                  // no breakpoint: runs until paused
            Assert.True(Device.Running);
            Ide.Click("menuDebugPause");
            Assert.False(Device.Running);
            AssertPC(doc, 7, 0);

            Ide.Click("toolStripButtonStopDebug");
            // Stopping undoes what starting did. The wait is needed because the menus and windows
            // change after the click returns.
            Ide.WaitFor(() => !run.Enabled && !stepIn.Enabled && !DebugWindowsShown());
            Assert.Empty(Ide.Run(() => doc.Editor.GetMarkedLines(LineMark.PC)));
            Assert.False(Ide.Run(() => Ide.Main.Debuger.Debugging));
        }

        [Fact]
        public void BreakpointsReachTheDeviceAndStopARun()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            // Open shows main.c and returns its document form, which the caret and breakpoint
            // commands then act on.
            FormDocument doc = Open(NewBuiltProject("bp"));
            Caret(doc, 9);
            Ide.Click("menuDebugToggleBreakpoint");     // before debugging: sent when the session starts
            Download("toolStripButtonDownload");
            Assert.Equal(new uint[] { 2 }, Device.Breakpoints);
            Caret(doc, 3);
            Ide.Click("toolStripButtonToggleBreakpoint");
            // The device's breakpoint list is sorted because its order is not what is being
            // checked.
            Assert.Equal(new uint[] { 2, 5 }, Device.Breakpoints.OrderBy(a => a));
            Assert.Equal(new[] { 3, 9 }, Ide.Run(() => doc.BreakpointLines.OrderBy(l => l).ToArray()));
            Ide.Click("menuDebugRun");
            AssertPC(doc, 9, 2);
            Ide.Click("toolStripButtonRun");
            AssertPC(doc, 3, 5);
            Ide.Click("menuDebugToggleBreakpoint");     // caret still on line 3
            Assert.Equal(new uint[] { 2 }, Device.Breakpoints);
            Ide.Click("menuDebugKillAllBreakpoint");
            Assert.Empty(Device.Breakpoints);
            // Kill All clears the device's breakpoint list and the editor's marks together.
            Assert.Empty(Ide.Run(() => doc.BreakpointLines));
            Ide.Click("menuDebugRun");
            // With no breakpoints left, the run does not stop by itself.
            Assert.True(Device.Running);
        }

        [Fact]
        public void DebugWindowsShowDeviceValuesAndWriteThemBack()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            NewBuiltProject("win");
            // Memory is written before the session starts, so the windows' first read shows these
            // values.
            Device.Data[0x05] = 0x5A;   // PORTA
            Device.Data[0x20] = 0x11;   // the first RAM byte
            Device.Data[0x30] = 0x33;
            Download("menuDebugStartDebug");
            DataGridView sfr = (DataGridView)Dialogs.Field(Ide.Get<Form>("_sfrFrom"), "gridReg");
            DataGridView ram = (DataGridView)Dialogs.Field(Ide.Get<Form>("_ramBank0From"), "gridRam");
            DataGridView watch = (DataGridView)Dialogs.Field(Ide.Get<Form>("_watch1From"), "gridWatch");
            // Rows are looked up by their name or address text in column 0.
            DataGridViewRow porta = Ide.Run(() => sfr.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "PORTA"));
            DataGridViewRow ram20 = Ide.Run(() => ram.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[0].Value == "0020"));
            Ide.WaitFor(() => (string)porta.Cells[2].Value == "5A");
            // Column 3 shows the bits of the value: 0x5A is binary 01011010, so bits 0 to 5 read
            // 0, 1, 0, 1, 1, 0.
            Assert.Equal("RA0=0 RA1=1 RA2=0 RA3=1 RA4=1 RA5=0", Ide.Run(() => porta.Cells[3].Value));
            Assert.Equal("11", Ide.Run(() => ram20.Cells[1].Value));
            // Typing an address into the empty row adds a watch on 0x0030, which then shows its
            // address and current value.
            Edit(watch, 0, 0, "30");                    // the new row
            Ide.WaitFor(() => "0x0030 33" == string.Join(" ", watch.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value)));

            // values written in the windows reach the device and read back after a step
            Edit(sfr, porta.Index, 2, "A5");
            // The RAM cell also accepts a value written with a 0x prefix.
            Edit(ram, ram20.Index, 1, "0x22");
            Edit(watch, 0, 1, "44");
            // No wait is needed here: each edit has already reached the device when its Ide.Run
            // returns.
            Assert.Equal(new byte[] { 0xA5, 0x22, 0x44 }, new[] { Device.Data[0x05], Device.Data[0x20], Device.Data[0x30] });
            Device.Data[0x30] = 0x55;
            // After a step all windows read the device again. The watch picks up the 0x55 written
            // straight to the device, and the other cells keep the values written through the
            // windows.
            Ide.Click("menuDebugStepIn");
            Ide.WaitFor(() => (string)watch.Rows[0].Cells[1].Value == "55");
            Assert.Equal("A5 22", Ide.Run(() => porta.Cells[2].Value + " " + ram20.Cells[1].Value));

            Ide.Click("readCodeMenuItem");
            string output = Ide.Run(() => Ide.Main.GetAllOutputText());
            // Read Code prints the code to the output window as lines of an address followed by
            // words.
            Assert.Contains("0000: 0000 2005 0000 0000 0008 0000 0008 3FFF", output);
            Assert.Contains("03F8: 3FFF", output);
        }

        [Fact]
        public void DisassemblyWindowStepsRunsToItsCaretAndSendsItsBreakpoints()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            string main = NewBuiltProject("dis");
            FormDocument doc = Open(main);
            Download("menuDebugStartDebug");
            EditorControl dis = Disassembly;
            Assert.Equal("0001  2005", Ide.Run(() => dis.Lines[1]));
            ClickLine(dis, "textBox", 4);               // the user clicks on the line of address 3
            // Clicking in the disassembly text switches the debug commands to follow the
            // disassembly caret. The switch happens on the UI side, so the test waits up to 5000
            // ms for it.
            Ide.WaitFor(() => Program.IsDisassemblyDebuger, 5000);
            Ide.Click("menuDebugRunToCursor");
            AssertPC(doc, 10, 3);
            Ide.Click("menuDebugStepIn");
            AssertPC(doc, 11, 4);
            ClickLine(dis, "iconBar", 6);               // address 5, while debugging
            Assert.Equal(new[] { 6 }, Ide.Run(() => dis.GetMarkedLines(LineMark.Breakpoint).ToArray()));
            Assert.Equal(new uint[] { 5 }, Device.Breakpoints);
            Ide.Click("menuDebugRun");
            AssertPC(doc, 3, 5);
            // A second click on the same line removes the breakpoint.
            ClickLine(dis, "iconBar", 6);
            Assert.Empty(Device.Breakpoints);
            Ide.Click("menuDebugRun");
            Ide.Click("toolStripButtonPause");
            Assert.False(Device.Running);
            // back in the source document the commands follow the source
            ClickLine(doc.Editor, "textBox", 1);
            Ide.WaitFor(() => !Program.IsDisassemblyDebuger, 5000);
            Ide.Click("menuDebugReset");
            AssertPC(doc, 7, 0);
        }

        [Fact]
        public void NoCodeLinesASecondDownloadAndAMissingBuildOutputAreHandled()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            string main = NewBuiltProject("nocode");
            FormDocument doc = Open(main);
            Download("toolStripButtonDownload");
            Caret(doc, 5);                              // "void main(void)" has no code
            Ide.Click("menuDebugRunToCursor");
            // Run to Cursor on a line with no code only shows a message, and the PC stays at 0.
            Assert.Equal("第5行没有可执行的代码", Dialogs.LastMessage);
            AssertPC(doc, 7, 0);
            Ide.Click("menuDebugToggleBreakpoint");
            // The breakpoint is marked in the editor, but a line with no code sends no address to
            // the device.
            Assert.Equal(new[] { 5 }, Ide.Run(() => doc.BreakpointLines.ToArray()));
            Assert.Empty(Device.Breakpoints);

            // downloading again while debugging ends the session and starts a new one at the reset address
            Caret(doc, 9);
            Ide.Click("menuDebugToggleBreakpoint");
            Ide.Click("menuDebugRun");
            AssertPC(doc, 9, 2);
            // The old debugger is kept so the test can check that the new download ended its
            // session.
            AbstractDebuger first = Ide.Main.Debuger;
            Download("toolStripButtonDownload");
            Assert.False(first.Debugging);
            AssertPC(doc, 7, 0);
            Assert.Equal(new uint[] { 2 }, Device.Breakpoints);

            // Removing the out folder removes the .ccs file, so the download fails with a message
            // and no session starts.
            Directory.Delete(Path.Combine(Path.GetDirectoryName(main), "out"), true);
            Ide.Click("toolStripButtonDownload");
            Assert.StartsWith("下载失败:没有找到文件", Dialogs.LastMessage);
            Assert.False(Ide.Run(() => Ide.Main.Debuger.Debugging));
        }

        [Fact]
        public void DownloadIsRefusedWithoutBuildProjectOrAfterAConfigurationChange()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            // Nothing has been built yet, so the download is refused before any device work.
            Ide.Click("toolStripButtonDownload");
            Assert.Equal("程序没有编译成功，无法进行下载", Dialogs.LastMessage);
            NewBuiltProject("err");
            string prj = Ide.Run(() => Ide.Main.PrjManager.CurProject.ProjectPath);
            Ide.Click("menuProjectCloseProject");
            // Once the project is closed, Start Debug has no project to work with.
            Ide.Click("menuDebugStartDebug");
            Assert.Equal("没有找到活动的项目", Dialogs.LastMessage);
            // The open-project file dialog is answered with the saved project path.
            Dialogs.Expect(Dialogs.Files(prj));
            Ide.Click("menuProjectOpenProject");
            // Switching the build configuration to Release clears the built state until the
            // project is compiled again.
            Ide.Run(() => { Ide.Get<ToolStripComboBox>("toolStripComboBoxProjectCompileVersion").SelectedItem = "Release"; });
            Ide.Click("toolStripButtonDownload");
            Assert.Equal("修改了编译配置后必须重新编译才能进行下载", Dialogs.LastMessage);
            // None of the refusals reached the device: its chip ID is still 0, its first code word
            // is 0xFFFF, and no debugger was created.
            Assert.Equal(0, Device.ChipId);             // the device was never reached
            Assert.Equal(0xFFFF, Device.Code[0]);
            Assert.Null(Ide.Main.Debuger);
        }
    }
}
