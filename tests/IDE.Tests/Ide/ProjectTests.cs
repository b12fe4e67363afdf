/*
 * Drives a running IDE through its menu items by name and checks the results on disk, in the
 * project tree, in the window title and in dialog fields read by private field name. Before each
 * click that opens a modal dialog or message, one or more handlers are queued with Dialogs.Expect;
 * the click then runs and the queued handlers answer what comes up in turn. Anything that touches
 * a control runs through Ide.Run, while files are read directly. Every test builds its projects
 * under Ide.Work, and later steps of a test depend on the projects the earlier steps left open or
 * current.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using IDE.Src.GUIs;
using Xunit;

namespace IDE.Tests.Ide
{
    /// <summary>
    /// xUnit never runs tests of one collection in parallel, so these tests never drive the shared
    /// IDE window at the same time.
    /// </summary>
    [Collection("IDE")]
    public class ProjectTests
    {
        /// <summary>
        /// Every helper reaches the IDE through this one shared fixture.
        /// </summary>
        private static IdeFixture Ide { get { return IdeProcess.Ide; } }
        private static ProjectManager Pm { get { return Ide.Main.PrjManager; } }
        /// <summary>
        /// Reads a non-public field by name and casts it to T; a name that does not exist or a
        /// field of another type makes the test fail right there.
        /// </summary>
        private static T F<T>(object o, string name) { return (T)Dialogs.Field(o, name); }
        private static ToolStripComboBox Config { get { return F<ToolStripComboBox>(Ide.Main, "toolStripComboBoxProjectCompileVersion"); } }
        /// <summary>
        /// Null when no project is current; read inside Ide.Run because the project manager belongs
        /// to the window's thread.
        /// </summary>
        private static string Cur { get { return Ide.Run(() => Pm.CurProject == null ? null : Pm.CurProject.ProjectPath); } }
        /// <summary>
        /// W("f", "sub") is Ide.Work\f\sub; the parts are joined first, then placed under the work
        /// folder.
        /// </summary>
        private static string W(params string[] p) { return Path.Combine(Ide.Work, Path.Combine(p)); }

        /// <summary>File > New > Project (or the item given) for the shipped chip: Work/name/name.hsprj2 with main.c.</summary>
        private static string NewProject(string name, string item = "menuFileNewProject")
        {
            // The handler is queued before the click so it is waiting when the modal dialog opens.
            Dialogs.Expect(Dialogs.Form<FormNewProject>(d =>
            {
                F<TextBox>(d, "textName").Text = name;
                F<TextBox>(d, "textFolder").Text = Ide.Work;
                F<ComboBox>(d, "comboChip").SelectedItem = "EMU8F100";
            }));
            Ide.Click(item);
            // The returned path is only where the project should be; the tests check it by reading
            // the file.
            return W(name, name + Project.PRJ_EXT);
        }

        /// <summary>The project window's nodes, depth first: "demo [EMU8F100],main.c".</summary>
        private static string Tree()
        {
            List<string> names = new List<string>();
            // Declared as null first so that the lambda can call itself for each node's children.
            Action<TreeNodeCollection> walk = null;
            walk = nodes => { foreach (TreeNode n in nodes) { names.Add(n.Text); walk(n.Nodes); } };
            Ide.Run(() => walk(F<TreeView>(Dialogs.Field(Ide.Main, "_projectFrom"), "treeViewProject").Nodes));
            return string.Join(",", names);
        }

        /// <summary>
        /// SelectSingleNode gives null when the path matches nothing, so a missing element fails
        /// the test with an exception rather than an assert.
        /// </summary>
        private static string Xml(string path, string xpath) { XmlDocument x = new XmlDocument(); x.Load(path); return x.SelectSingleNode(xpath).InnerText; }
        /// <summary>
        /// Creates the parent folders first, so a path like W("f", "sub", "s1.c") can be written
        /// into an empty work folder.
        /// </summary>
        private static string Write(string path, string text) { Directory.CreateDirectory(Path.GetDirectoryName(path)); File.WriteAllText(path, text); return path; }
        private static FormDocument Doc(string path) { return Ide.Run(() => Ide.Main.DocFormManager.FindDocumentForm(path)); }
        /// <summary>
        /// Sets the editor text without saving, leaving the document changed for the save and close
        /// checks.
        /// </summary>
        private static void Edit(string path, string text) { Ide.Run(() => { Doc(path).Editor.Text = text; }); }
        private static void Click(string item, params string[] files) { Dialogs.Expect(Dialogs.Files(files)); Ide.Click(item); }

        /// <summary>Files dropped on the main window (what its DragDrop event runs).</summary>
        private static void Drop(string file)
        {
            DragEventArgs e = new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { file }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            // The handler is private, so it is found by reflection; an exception it throws reaches
            // the test wrapped in a TargetInvocationException.
            MethodInfo m = typeof(FormMain).GetMethod("FormMain_DragDrop", BindingFlags.Instance | BindingFlags.NonPublic);
            Ide.Run(() => { m.Invoke(Ide.Main, new object[] { Ide.Main, e }); });
        }

        /// <summary>Presses OK of dialog T after the answer, so that the message its check shows gets answered too.</summary>
        private static Func<Form, bool> PressOk<T>(Action<T> fill) where T : Form
        {
            return f =>
            {
                T d = f as T;
                // The click is posted with BeginInvoke so it runs after this handler has returned,
                // when the next queued handler can take the message the check shows.
                if (d != null) { fill(d); d.BeginInvoke(new Action(() => ((Button)d.AcceptButton).PerformClick())); }
                return d != null;
            };
        }

        [Fact]
        public void NewProjectIsWrittenAndShown()
        {
            // Each test stops here with nothing done when RunsElsewhere returns true.
            if (IdeProcess.RunsElsewhere(this)) return;

            // Release is picked first so the later check shows that a new project resets the
            // configuration box to DEFAULT_CONFIG.
            Ide.Run(() => { Config.Text = "Release"; });
            string path = NewProject("demo");
            Assert.Equal("EMU8F100", Xml(path, "/project/chip"));
            Assert.StartsWith("3ffa ", Xml(path, "/project/config-values"));
            Assert.Equal(Project.DEFAULT_CONFIG, Xml(path, "/project/compile-config"));
            Assert.Equal("demo [EMU8F100],main.c", Tree());
            Assert.Equal(path, Cur);
            Assert.Contains(path, Ide.Run(() => Ide.Main.Text));
            Assert.Equal(Project.DEFAULT_CONFIG, Ide.Run(() => Config.Text));
        }

        [Fact]
        public void ProjectsAreOpenedSavedAndClosed()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            // A project already in the hsprj2 format, with config value 3f7f and Release, so
            // opening it must switch the configuration box.
            string prj = Write(W("p", "p.hsprj2"), "<project><chip>EMU8F100</chip><ver>1.0</ver><config-values count=\"1\">3f7f </config-values>"
                + "<type>ccs</type><output-dir>\\out</output-dir><folder><file>\\main.c</file></folder><compile-config>Release</compile-config></project>");
            // no KuFileType: a library project; keys may have gaps
            string hsprj = Write(W("old", "old.hsprj"), "[Name]\r\nPrjName=old\r\nChipType=EMU8F100\r\n[Src]\r\nKey0=main.c\r\nKey2=util.c\r\n[Inc]\r\nKey0=defs.h\r\n");
            string oldMain = Write(W("old", "src", "main.c"), "int a;"), converted = W("old", "old.hsprj2");

            // The first project opened becomes the only root in the tree, and the Release setting
            // from the file shows in the box.
            Click("menuFileOpenProject", prj);
            Assert.Equal("p [EMU8F100],main.c", Tree());
            Assert.Equal("Release", Ide.Run(() => Config.Text));

            // The old ini project is converted to old.hsprj2 beside it, and a message about the
            // config comes up; Key0 and Key2 are both listed, so the gap at Key1 does not stop the
            // reading.
            Click("menuProjectOpenProject", hsprj);
            Assert.Contains("重新配置config", Dialogs.LastMessage);
            Assert.Equal("lib", Xml(converted, "/project/type"));
            Assert.Equal("p [EMU8F100],main.c,old [EMU8F100],src,main.c,util.c,inc,defs.h", Tree());

            // Opening the same file again adds nothing to the tree and only shows the already-open
            // message.
            Click("menuFileOpenProject", prj);
            Assert.Contains("已经被打开", Dialogs.LastMessage);

            // With the converted file removed, its return after Save Project shows that saving
            // writes it again.
            File.Delete(converted);
            Ide.Click("menuProjectSaveProject");
            Assert.Equal("lib", Xml(converted, "/project/type"));
            Assert.Contains(converted, Ide.Run(() => Ide.Main.Text));
            string copy = W("old", "copy.hsprj2");
            // After Save As the copy becomes the current project and holds the same chip.
            Click("menuFileSaveAs", copy);
            Assert.Equal("EMU8F100", Xml(copy, "/project/chip"));
            Assert.Equal(copy, Cur);

            // Close asks once about the changed file: Cancel keeps the project open, Yes saves it and closes
            Click("menuFileOpenFile", oldMain);
            Edit(oldMain, "int b;");
            string listed = null;
            Dialogs.Expect(Dialogs.Form<FormFileSavePrompt>(d => listed = F<TextBox>(d, "textMessage").Text, DialogResult.Cancel));
            Ide.Click("menuFileCloseProject");
            Assert.Contains("main.c", listed);
            Assert.Equal(copy, Cur);
            Assert.NotNull(Doc(oldMain));
            // Taken before the close, so an unchanged count shows that Dialogs.Seen got no new
            // entry while the project closed.
            int seen = Dialogs.Seen.Count;
            Dialogs.Expect(Dialogs.Form<FormFileSavePrompt>(null));
            Ide.Click("menuProjectCloseProject");
            Assert.Equal(seen, Dialogs.Seen.Count);
            Assert.Null(Doc(oldMain));
            // The edit reached the disk, so the Yes answer saved the changed file before its
            // project closed.
            Assert.Equal("int b;", File.ReadAllText(oldMain));
            // With the copy closed, only p is left, and it becomes current again.
            Assert.Equal("p [EMU8F100],main.c", Tree());
            Assert.Equal(prj, Cur);
        }

        [Fact]
        public void FilesAreAddedOpenedSavedClosedAndDropped()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            string prj = NewProject("f"), a = Write(W("f", "a.c"), "int a;"), b = Write(W("f", "b.h"), ""), s1 = Write(W("f", "sub", "s1.c"), "int s;");
            Write(W("f", "sub", "s2.asm"), "");
            Write(W("f", "sub", "notes.txt"), "");

            // Adding the folder puts in only the .c and .asm files; notes.txt stays out, and the
            // folder node comes before the files.
            Click("menuProjectAddFile", a, b);
            Dialogs.Expect(Dialogs.Folder(W("f", "sub")));
            Ide.Click("menuProjectAddFolder");
            Assert.Equal("f [EMU8F100],sub,s1.c,s2.asm,main.c,a.c,b.h", Tree());

            Dialogs.Expect(Dialogs.Form<FormNewFile>(d => { F<TextBox>(d, "textName").Text = "util"; F<ComboBox>(d, "comboType").SelectedItem = ".h"; }));
            Ide.Click("menuFileNewFile");
            string util = W("f", "util.h");
            // The new file is created in the project folder with the chosen extension and becomes
            // the active document.
            Assert.Equal(util, Ide.Run(() => Ide.Main.ActivateDocumentForm.FilePath));

            Click("menuFileOpenFile", a, b);
            Assert.Equal("int a;", Ide.Run(() => Doc(a).Editor.Text));
            Edit(b, "#define B 1");
            Ide.Click("menuFileSave");
            Assert.Equal("#define B 1", File.ReadAllText(b));

            Edit(a, "int a2;");
            Edit(util, "#define U 1");
            Ide.Click("menuFileSaveAll");
            Assert.Equal("int a2;", File.ReadAllText(a));
            Assert.Equal("#define U 1", File.ReadAllText(util));
            // The added folder is saved as a nested folder element with a name attribute; XPath
            // counts from 1, so file[2] is the entry after main.c.
            Assert.Equal("sub", Xml(prj, "/project/folder/folder/@name"));
            Assert.EndsWith("a.c", Xml(prj, "/project/folder/file[2]"));

            // File > Close File closes the active file, a changed one after asking; No keeps the file as it was
            Click("menuFileOpenFile", a);
            Edit(a, "int a3;");
            // No closes the changed file without saving, so the disk still has the text written by
            // Save All.
            Dialogs.Expect(Dialogs.Answer(DialogResult.No));
            Ide.Click("menuFileCloseFile");
            Assert.Contains("已修改", Dialogs.LastMessage);
            Assert.Null(Doc(a));
            Assert.Equal("int a2;", File.ReadAllText(a));

            // Dropping a source file opens it in the editor rather than as a project.
            Drop(s1);
            Assert.Equal("int s;", Ide.Run(() => Ide.Main.ActivateDocumentForm.Editor.Text));
        }

        [Fact]
        public void ChipOptionsAndSettingsAreKept()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            // read is filled by dialog handlers later on and checked after each click.
            string prj = NewProject("opt"), main = W("opt", "main.c"), read = null;
            // FOSC = RC, WDTE = ON, CP = ON: 0x07 | 0x3F78
            string[] options = { "RC", "ON", "ON" };
            // Kept in a variable so the same three options can be answered again when the chip is
            // changed back.
            Func<Form, bool> setOptions = Dialogs.Form<FormSetCodeOption>(d => { for (int i = 0; i < 3; i++) F<List<ComboBox>>(d, "_valueBoxes")[i].SelectedItem = options[i]; });
            Dialogs.Expect(setOptions);
            Ide.Click("menuProjectSetCodeOption");
            Assert.Equal("配置已保存", Dialogs.LastMessage);
            Dialogs.Expect(Dialogs.Form<FormProjectSettings>(d =>
            {
                F<ComboBox>(d, "comboOutputType").SelectedIndex = 1;
                F<ComboBox>(d, "comboOptLevel").Text = "speed";
                F<NumericUpDown>(d, "numericStack").Value = 5;
                F<CheckBox>(d, "checkCleanRam").Checked = true;
                F<ComboBox>(d, "comboEntryFile").SelectedItem = main;
            }));
            Ide.Click("menuProjectSettings");
            Dialogs.Expect(Dialogs.Form<FormProjectProperties>(d => read = F<TextBox>(d, "textInformation").Text));
            Ide.Click("menuFileProjectSettings");
            // 0x07 | 0x3F78 gives 0x3F7F, shown in the properties text and then saved in lower
            // case.
            Assert.Contains("配置字: 3F7F", read);
            Ide.Click("menuProjectSaveProject");
            Assert.StartsWith("3f7f ", Xml(prj, "/project/config-values"));

            // closed and dropped on the window again, the project shows what was set
            Ide.Click("menuProjectCloseProject");
            Assert.Null(Cur);
            Drop(prj);
            Dialogs.Expect(Dialogs.Form<FormProjectSettings>(d => read = string.Join("|", F<ComboBox>(d, "comboOutputType").Text, F<ComboBox>(d, "comboOptLevel").Text,
                F<NumericUpDown>(d, "numericStack").Value, F<CheckBox>(d, "checkCleanRam").Checked, F<ComboBox>(d, "comboEntryFile").SelectedItem), DialogResult.Cancel));
            Ide.Click("toolStripButtonSettings");
            // Output type index 1 reads back as LIB, and the stack value and check box come back
            // as 5 and True.
            Assert.Equal("LIB|speed|5|True|" + main, read);

            // a second chip, with half the EEPROM
            string chips = Path.Combine(Application.StartupPath, "configuration", "chips"), chip2 = Path.Combine(chips, "EMU8F064.chip");
            // The copy differs from EMU8F100 only in name and EEPROM size, 128 to 64.
            File.WriteAllText(chip2, File.ReadAllText(Path.Combine(chips, "EMU8F100.chip")).Replace(">EMU8F100<", ">EMU8F064<").Replace("<size>128<", "<size>64<"));
            try
            {
                DataGridView grid = F<DataGridView>(Ide.Main.EepromForm, "gridEeprom");
                // The EEPROM grid has 8 rows for 128 bytes and 4 for 64, so the row count follows
                // the chip's size.
                Assert.Equal(8, Ide.Run(() => grid.Rows.Count));
                Dialogs.Expect(Dialogs.Form<FormChooseChip>(d => F<ListBox>(d, "listChips").SelectedItem = "EMU8F064"));
                // The code option dialog that the chip change opens is answered with the default
                // of Dialogs.Form.
                Dialogs.Expect(Dialogs.Form<FormSetCodeOption>(null));
                Ide.Click("menuProjectChangeChip");
                Assert.Equal(4, Ide.Run(() => grid.Rows.Count));
                Assert.Equal("opt [EMU8F064],main.c", Tree());
                Ide.Click("menuProjectSaveProject");
                Assert.Equal("EMU8F064", Xml(prj, "/project/chip"));

                // changed back in Project Settings, which is then closed: the options of the first configuration dialog stay
                // (a second one gets cancelled)
                Dialogs.Default = f => f is FormSetCodeOption && (f.DialogResult = DialogResult.Cancel) == DialogResult.Cancel;
                // BeginInvoke returns a non-null result, so this handler takes the settings
                // dialog; the posted click changes the chip, then Close shuts the settings.
                Dialogs.Expect(f => f is FormProjectSettings && f.BeginInvoke(new Action(() => { F<Button>(f, "buttonChangeChip").PerformClick(); f.Close(); })) != null);
                Dialogs.Expect(Dialogs.Form<FormChooseChip>(d => F<ListBox>(d, "listChips").SelectedItem = "EMU8F100"));
                Dialogs.Expect(setOptions);
                Ide.Click("menuProjectSettings");
                Ide.Click("menuProjectSaveProject");
                // Only the first four characters are compared, the 3f7f set by the reused options.
                Assert.Equal("EMU8F100|3f7f", Xml(prj, "/project/chip") + "|" + Xml(prj, "/project/config-values").Substring(0, 4));
            }
            finally
            {
                // The extra chip file is removed even when an assert fails, so no other run finds
                // it in the chip list.
                File.Delete(chip2);
            }

            Dialogs.Expect(Dialogs.Form<FormAppSettings>(d =>
            {
                F<TextBox>(d, "textPiccPath").Text = "/opt/picc";
                F<CheckBox>(d, "checkEepromEnable").Checked = false;
            }));
            Ide.Click("menuOptionSettings");
            string file = Path.Combine(Application.StartupPath, "app_settings.xml");
            // The application settings are saved next to the program in app_settings.xml, whose
            // root element is also named project.
            Assert.Equal("/opt/picc|false", Xml(file, "/project/picc-path") + "|" + Xml(file, "/project/eeprom-enable"));
            Assert.False(Ide.Run(() => F<ToolStripMenuItem>(Ide.Main, "menuViewEEPROMWindow").Enabled));
            // Concatenating the bool gives "False" with a capital, unlike the "false" stored in
            // the file.
            Dialogs.Expect(Dialogs.Form<FormAppSettings>(d => read = F<TextBox>(d, "textPiccPath").Text + F<CheckBox>(d, "checkEepromEnable").Checked, DialogResult.Cancel));
            Ide.Click("menuOptionSettings");
            Assert.Equal("/opt/piccFalse", read);
        }

        [Fact]
        public void MistakesGetTheirMessages()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            // no project open
            string[] items = { "menuProjectSetCodeOption", "menuProjectSettings", "menuProjectChangeChip", "menuFileProjectSettings", "menuProjectAddFolder" };
            for (int i = 0; i < items.Length; i++)
            {
                Ide.Click(items[i]);
                // Items 0 to 2 get the first message and items 3 and 4 the second.
                Assert.Equal(i < 3 ? "当前项目为空" : "请打开项目后再操作", Dialogs.LastMessage);
            }

            // an empty chip choice: the dialog stays open until it is cancelled
            Dialogs.Expect(PressOk<FormNewProject>(d => { F<TextBox>(d, "textName").Text = "x"; F<TextBox>(d, "textFolder").Text = Ide.Work; }));
            Dialogs.Expect(Dialogs.Form<FormNewProject>(null, DialogResult.Cancel));
            Ide.Click("menuFileNewProject");
            Assert.Equal("请选择芯片", Dialogs.LastMessage);
            // The cancelled dialog made no project.
            Assert.Null(Cur);
            string prj = NewProject("dup");
            // Cleared so that the following checks of Dialogs.LastMessage can only see messages
            // from the chip change.
            Dialogs.Seen.Clear();
            Dialogs.Expect(PressOk<FormChooseChip>(d => { }));
            Dialogs.Expect(Dialogs.Form<FormChooseChip>(null, DialogResult.Cancel));
            Ide.Click("toolStripButtonChangeChip");
            Assert.Equal("请选择芯片", Dialogs.LastMessage);

            // a project already open, made again or dropped again
            NewProject("dup", "menuProjectNewProject");
            Assert.Contains("已经被打开", Dialogs.LastMessage);
            Dialogs.Seen.Clear();
            Drop(prj);
            Assert.Contains("已经被打开", Dialogs.LastMessage);
            // Neither the second New nor the drop added a project; the list still holds only dup.
            Assert.Equal(1, Ide.Run(() => Pm.ProjectList.Count));
        }

        [Fact]
        public void ProjectFolderRules()
        {
            if (IdeProcess.RunsElsewhere(this)) return;

            // with no project open, the files added make one named after the first
            string a = Write(W("w", "a.c"), "int a;"), b = Write(W("w", "b.h"), "");
            // With no project open, adding files creates a.hsprj2 in the folder of the first file,
            // a.c.
            Click("menuProjectAddFile", a, b);
            Assert.Equal("a,a.c,b.h", Tree());
            Assert.Equal(W("w", "a.hsprj2"), Cur);

            // files and folders stay inside the project folder, and so does Save As
            Click("menuProjectAddFile", Write(W("x", "c.c"), ""));
            Assert.Contains("不在项目文件夹", Dialogs.LastMessage);
            Directory.CreateDirectory(W("w", "d1", "d2"));
            Dialogs.Expect(Dialogs.Folder(W("w", "d1", "d2")));
            // The folder chosen is two levels below w, and a message names its subfolder.
            Ide.Click("menuProjectAddFolder");
            Assert.Contains("的子文件夹", Dialogs.LastMessage);
            Click("menuProjectSaveAsProject", W("x", "a.hsprj2"));
            Assert.Contains("只能另存到", Dialogs.LastMessage);
            // The refused Save As wrote no file into x.
            Assert.False(File.Exists(W("x", "a.hsprj2")));

            // No to the close prompt: nothing is saved and nothing asked again
            Click("menuFileOpenFile", a);
            Edit(a, "int z;");
            int seen = Dialogs.Seen.Count;
            // No to the close prompt closes the project and its open file without saving them.
            Dialogs.Expect(Dialogs.Form<FormFileSavePrompt>(null, DialogResult.No));
            Ide.Click("menuFileCloseProject");
            Assert.Equal(seen, Dialogs.Seen.Count);
            Assert.Null(Cur);
            Assert.Null(Doc(a));
            // The file on disk keeps the text it had before the unsaved edit.
            Assert.Equal("int a;", File.ReadAllText(a));
        }
    }
}
