/*
 * Drives the running IDE through its menus, toolbar buttons and dialogs, then reads back text,
 * selection and control state to check editing, find, comments, navigation, output and view
 * features. Every read or change of a control goes through Ide.Run, and private controls are
 * reached by field name through F and Dialogs.Field. A dialog answer is queued with Dialogs.Expect
 * before the Click that opens the dialog. Dialogs.LastMessage and Dialogs.Seen then show what was
 * shown. Source files are written into Ide.Work with Make and opened through the File menu, and
 * each test first returns when IdeProcess.RunsElsewhere says so.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IDE.Src.GUIs;
using IDE.Src.GUIs.DockForms;
using Xunit;

namespace IDE.Tests.Ide
{
    [Collection("IDE")]
    public class EditingTests
    {
        private static IdeFixture Ide { get { return IdeProcess.Ide; } }
        /// <summary>
        /// Looked up anew on every use, so after Open or a window switch it refers to the editor of
        /// whichever document tab is active.
        /// </summary>
        private static ZGuiDoc.EditorControl Editor { get { return Ide.Main.ActivateDocumentForm.Editor; } }
        private static string Text() { return Ide.Run(() => Editor.Text); }
        /// <summary>
        /// Returns "start:text", e.g. "4:foo" for foo selected at offset 4, so one string pins both
        /// position and content.
        /// </summary>
        private static string Selected() { return Ide.Run(() => Editor.SelectionStart + ":" + Editor.SelectedText); }
        /// <summary>
        /// Returns the active file's name and caret line, as "main.c:3".
        /// </summary>
        private static string Active() { return Ide.Run(() => Path.GetFileName(Ide.Main.ActivateDocumentForm.FilePath) + ":" + Editor.CaretLine); }
        /// <summary>
        /// Selects the first occurrence of s, so each string passed must be unique enough to land
        /// on the intended spot.
        /// </summary>
        private static void Select(string s) { Ide.Run(() => Editor.Select(Editor.Text.IndexOf(s), s.Length)); }
        private static OutputListControl Results { get { return Ide.Run(() => Ide.Main.MessageForm.FrmFindInFiles); } }
        /// <summary>
        /// Text of the selected page of the message window, which tells whether find results or
        /// build output is in front.
        /// </summary>
        private static string Page() { return Ide.Run(() => F<TabControl>(Ide.Main.MessageForm, "tabControlMessage").SelectedTab.Text); }

        /// <summary>
        /// Reads a non-public field by name and casts it; every dialog and window control is
        /// reached this way.
        /// </summary>
        private static T F<T>(object o, string field) { return (T)Dialogs.Field(o, field); }
        /// <summary>
        /// Clicks each named item in the given order.
        /// </summary>
        private static void Click(params string[] items) { foreach (string i in items) Ide.Click(i); }

        private static string Make(string name, string text)
        {
            // Writes into Ide.Work and returns the full path, which Open then hands to the file
            // dialog.
            string path = Path.Combine(Ide.Work, name);
            File.WriteAllText(path, text);
            return path;
        }

        // File > Open File, the file dialog answered with these files
        private static void Open(params string[] paths)
        {
            // The answer must be queued before the click, because the menu command opens the file
            // dialog during the click.
            Dialogs.Expect(Dialogs.Files(paths));
            Click("menuFileOpenFile");
        }

        // fills the (shown) find window, presses one of its buttons and returns the selection
        private static string Find(string what, string button, bool matchCase = false, bool word = false, bool up = false, string replace = "", bool project = false)
        {
            // Every option is set on each call, so no checkbox, direction or scope carries over
            // from an earlier Find.
            Ide.Run(() =>
            {
                FormFind f = Ide.Main.FindWindow;
                F<TextBox>(f, "textFind").Text = what;
                F<TextBox>(f, "textReplace").Text = replace;
                F<CheckBox>(f, "checkMatchCase").Checked = matchCase;
                F<CheckBox>(f, "checkWholeWord").Checked = word;
                F<RadioButton>(f, up ? "radioUp" : "radioDown").Checked = true;
                // Index 1 is the project-wide search whose hits are listed in Results; index 0
                // keeps Find Next in the active document.
                F<ComboBox>(f, "comboLookIn").SelectedIndex = project ? 1 : 0;
                F<Button>(f, button).PerformClick();
            });
            // Returns null instead of reading the editor when no document is open, as in the test
            // that searches before any file is opened.
            return Ide.Run(() => Ide.Main.ActivateDocumentForm) == null ? null : Selected();
        }

        // a left double-click on the last line of an output list that contains text
        private static void DoubleClick(OutputListControl list, string text)
        {
            Ide.Run(() =>
            {
                ListView lv = (ListView)Dialogs.Field(list, "listViewOutput");
                // Last picks the newest matching line, so a repeated search or build still hits
                // the latest entry; the point lies 4 pixels into the item, halfway down.
                System.Drawing.Rectangle r = lv.Items.Cast<ListViewItem>().Last(i => i.Text.Contains(text)).Bounds;
                // OnMouseDoubleClick is protected, so it is invoked by reflection to make the list
                // react as if that item were double-clicked.
                typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(lv, new object[] { new MouseEventArgs(MouseButtons.Left, 2, r.X + 4, r.Y + r.Height / 2, 0) });
            });
        }

        // File > New Project "p" in the work folder for the shipped chip, as C (it makes p/main.c)
        private static string NewProject()
        {
            // Queues the filled New Project dialog before the menu click; chip index 0 is the
            // first listed chip.
            Dialogs.Expect(Dialogs.Form<FormNewProject>(d =>
            {
                F<TextBox>(d, "textName").Text = "p";
                F<TextBox>(d, "textFolder").Text = Ide.Work;
                F<ComboBox>(d, "comboChip").SelectedIndex = 0;
            }));
            Click("menuFileNewProject");
            // Returns the project folder, where main.c lives.
            return Path.Combine(Ide.Work, "p");
        }

        private static bool EditEnabled(bool enabled)
        {
            // True only when all six commands agree on both the menu item and the toolbar button
            // and Select All has the same state, e.g. all false with no document open.
            return "Undo Redo Cut Copy Paste Delete".Split(' ').All(i => Ide.Get<ToolStripItem>("menuEdit" + i).Enabled == enabled
                && Ide.Get<ToolStripItem>("toolStripButton" + i).Enabled == enabled) && Ide.Get<ToolStripItem>("menuEditSelectAll").Enabled == enabled;
        }

        [Fact]
        public void EditCommandsChangeTheActiveTabAndAreEnabledWithADocument()
        {
            // Returns without checking anything when RunsElsewhere reports so; every test starts
            // with this guard.
            if (IdeProcess.RunsElsewhere(this)) return;
            Assert.True(EditEnabled(false));
            Open(Make("edit.c", "int a;\nint b;\n"));
            Assert.True(EditEnabled(true));
            Select("int a;");
            Click("menuEditCopy");
            // The caret goes to the end, so Paste appends the copied text after the final line
            // break.
            Ide.Run(() => Editor.Select(Editor.Text.Length, 0));
            Click("toolStripButtonPaste");
            Assert.Equal("int a;\nint b;\nint a;", Text());
            Select("b;");
            Click("menuEditCut");
            // Cut puts the selection on the system clipboard, read back here as "b;".
            Assert.Equal("b;", Ide.Run(() => Clipboard.GetText()));
            Click("menuEditUndo");
            Assert.Equal("int a;\nint b;\nint a;", Text());
            Click("toolStripButtonRedo");
            Assert.Equal("int a;\nint \nint a;", Text());
            Click("menuEditSelectAll", "menuEditDelete");
            Assert.Equal("", Text());
            Click("toolStripButtonUndo");
            Assert.Equal("int a;\nint \nint a;", Text());
            // The trailing asterisk in the tab title marks unsaved changes.
            Assert.Equal("edit.c*", Ide.Run(() => Ide.Main.ActivateDocumentForm.Text));
            // File > Close File on the last tab, the caret in it
            Ide.Run(() => Editor.Focus());
            // No answers the save prompt, so the file closes without writing the edits; with no
            // document left the commands are disabled again.
            Dialogs.Expect(Dialogs.Answer(DialogResult.No));
            Click("menuFileCloseFile");
            Assert.True(EditEnabled(false));
        }

        [Fact]
        public void SelectAllDeleteAndCutLinesOnALongScrolledDocument()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            // 42 lines make the document long enough to scroll; each ends with a line break, so
            // the text ends after one.
            string text = string.Concat(Enumerable.Range(1, 42).Select(i => "int v" + i + ";\n"));
            Open(Make("long.c", text));
            Ide.Run(() => Editor.Select(text.Length, 0));      // the caret at the end, after the last line break
            Click("menuEditSelectAll");
            // Select All covers everything from offset 0, the last line break included, even with
            // the caret at the very end.
            Assert.Equal("0:" + text, Selected());
            Ide.Run(() => Editor.GotoLine(42, 0));             // scrolled to the end
            Click("menuEditSelectAll", "menuEditDelete");
            Assert.Equal("", Text());
            Click("menuEditUndo");
            Assert.Equal(text, Text());
            // three lines cut while the view is scrolled to the end and the editor has the focus
            Ide.Run(() => { Editor.Focus(); Editor.GotoLine(42, 0); });
            Select("int v33;\nint v34;\nint v35;\n");
            Click("menuEditCut");
            // Only the three cut lines are gone; the lines around them keep their text.
            Assert.Equal(text.Replace("int v33;\nint v34;\nint v35;\n", ""), Text());
            Click("menuEditUndo");
            Assert.Equal(text, Text());
        }

        [Fact]
        public void CommentAndUncommentUseTheMarkerOfTheFilesLanguage()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string c = Make("cm.c", "int a;\n  int b;\nint c;");
            Open(c, Make("cm.asm", "  movlw 1\nnop\nreturn"));
            Select("movlw 1\nno");
            Click("toolStripButtonComments");
            // Assembler files take ";" at column 0, in front of any indentation.
            Assert.Equal(";  movlw 1\n;nop\nreturn", Text());
            Click("toolStripButtonUncomments");
            Assert.Equal("  movlw 1\nnop\nreturn", Text());
            Open(c);
            Select("b;\nint");
            Click("toolStripButtonComments");
            // In the C file "//" goes at column 0 of each touched line, the indented one included,
            // and Uncomments restores the text exactly.
            Assert.Equal("int a;\n//  int b;\n//int c;", Text());
            Click("toolStripButtonUncomments");
            Assert.Equal("int a;\n  int b;\nint c;", Text());
        }

        [Fact]
        public void FindAndReplaceInTheActiveDocument()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            Open(Make("find.c", "Foo foo;\nfood = foo + Foo;\n"));
            Click("menuEditFind");
            // In "Foo foo;\nfood = foo + Foo;\n" the case-matched hits are at 4, then 9 inside
            // "food", then 16 as the next whole word.
            Assert.Equal("4:foo", Find("foo", "buttonFindNext", matchCase: true));
            Assert.Equal("9:foo", Find("foo", "buttonFindNext", matchCase: true));
            Assert.Equal("16:foo", Find("foo", "buttonFindNext", matchCase: true, word: true));
            // Searching up from 16 without case, the nearest whole word before it is at 4, not
            // "Foo" at 0.
            Assert.Equal("4:foo", Find("foo", "buttonFindNext", word: true, up: true));
            Click("menuEditReplace");
            // Whole word and case together replace only offsets 4 and 16, so the message reports 2
            // replacements.
            Find("foo", "buttonReplaceAll", matchCase: true, word: true, replace: "bar");
            Assert.Equal("共替换了2处", Dialogs.LastMessage);
            Assert.Equal("Foo bar;\nfood = bar + Foo;\n", Text());
            Find("Foo", "buttonFindNext", matchCase: true);
            // The Find Next before it selects "Foo" at 22; Replace swaps that selection for Baz
            // and selects the next match, wrapping to offset 0.
            Find("Foo", "buttonReplace", matchCase: true, replace: "Baz");
            Assert.Equal("Foo bar;\nfood = bar + Baz;\n", Text());
            Assert.Equal("0:Foo", Selected());
            // A miss shows a not-found message that names the text.
            Find("qux", "buttonFindNext");
            Assert.Equal("找不到\"qux\"", Dialogs.LastMessage);
        }

        [Fact]
        public void ToolbarFindBoxFindsNextAndPrevious()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            Open(Make("bar.c", "x = 1;\ny = x;\nz = x;\n"));
            // The toolbar find box must keep its width of 100 pixels.
            Assert.Equal(100, Ide.Run(() => Ide.Get<ToolStripTextBox>("toolStripTextBoxFind").TextBox.Width));
            Ide.Run(() => Ide.Get<ToolStripTextBox>("toolStripTextBoxFind").Text = "x");
            // In "x = 1;\ny = x;\nz = x;\n" the x's sit at 0, 11 and 18; two Next clicks from the
            // start reach 11.
            Click("toolStripButtonNext", "toolStripButtonNext");
            Assert.Equal("11:x", Selected());
            // Previous walks back from 11 to 0.
            Click("toolStripButtonFoundPrev");
            Assert.Equal("0:x", Selected());
            Click("toolStripButtonFoundPrev");      // wraps to the end
            Assert.Equal("18:x", Selected());
            // The Find button opens the find window with the toolbar box's text already in it.
            Click("toolStripButtonFind");
            Assert.Equal("x", Ide.Run(() => F<TextBox>(Ide.Main.FindWindow, "textFind").Text));
        }

        [Fact]
        public void FindInProjectFilesListsResultsThatOpenTheirLine()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string dir = NewProject();
            File.WriteAllText(Path.Combine(dir, "main.c"), "void main(void)\n{\n    count = 0;\n}\n");
            string b = Make("p/b.c", "int count;\n");
            Dialogs.Expect(Dialogs.Files(b));
            // Add File takes b.c into the project, so the project search covers both files.
            Click("menuProjectAddFile");
            Open(b);
            Ide.Run(() => Editor.SelectedText = "unsigned ");   // typed, not saved: the search reads the editor
            Click("menuEditFind");
            Find("count", "buttonFindNext", word: true, project: true);
            string text = Ide.Run(() => Results.GetAllText());
            // Each hit is listed as file(line): line text, and b.c shows its unsaved "unsigned ".
            Assert.Contains("main.c(3): count = 0;", text);
            Assert.Contains("b.c(1): unsigned int count;", text);
            Assert.Contains("查找\"count\"完成,共找到2处", text);
            // Double-clicking a hit opens its file with the caret on the listed line.
            DoubleClick(Results, "main.c(3)");
            Assert.Equal("main.c:3", Active());
            // the text is found as it is written, brackets and all
            Find("main(void", "buttonFindNext", project: true);
            Assert.Contains("查找\"main(void\"完成,共找到1处", Ide.Run(() => Results.GetAllText()));
        }

        [Fact]
        public void DoubleClickOnACompilerErrorOpensTheFileAtItsLine()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string main = Path.Combine(NewProject(), "main.c");
            File.WriteAllText(main, "void main(void)\n{\n#error no clock\n}\n");
            Click("menuBuildBuild");
            Ide.WaitFor(() => Ide.Main.GetAllOutputText().Contains("compile failed"));
            // The output line has the form error:path(line):(column), which a double-click
            // resolves to the file and line.
            DoubleClick(Ide.Main.MessageForm.FrmOutput, "error:" + main + "(3):(0)");
            Assert.Equal("main.c:3", Active());
        }

        [Fact]
        public void NewWindowAndCloseAllWindows()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            Open(Make("w.c", "int w;\n"));
            // The new window holds an unnamed document titled Text - 0.
            Click("menuWindowNewWindow");
            Ide.Run(() => Editor.SelectedText = "typed");
            // Cancel on the save prompt stops Close All: the modified document stays open and
            // active, and the edit commands stay enabled.
            Dialogs.Expect(Dialogs.Answer(DialogResult.Cancel));
            Click("menuWindowCloseAllWindow");
            Assert.Equal("文件 Text - 0 已修改，是否保存？", Dialogs.LastMessage);
            Assert.Equal("Text - 0*", Ide.Run(() => Ide.Main.ActivateDocumentForm.Text));
            Assert.True(EditEnabled(true));
            // No discards the edits, so every window closes and no document remains.
            Dialogs.Expect(Dialogs.Answer(DialogResult.No));
            Click("menuWindowCloseAllWindow");
            Assert.Null(Ide.Run(() => Ide.Main.ActivateDocumentForm));
            Assert.True(EditEnabled(false));
        }

        [Fact]
        public void ViewMenuShowsAndHidesWindowsAndToolbars()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            // shown: visible and on the main window (a hidden dock window's page is taken off it)
            Func<string, bool> shown = f => Ide.Run(() =>
            {
                // Climbs the parents while each is visible; reaching the main window means the
                // control and all its ancestors are shown.
                Control c = (Control)Dialogs.Field(Ide.Main, f);
                while (c.Parent != null && c.Visible) c = c.Parent;
                return c == Ide.Main;
            });
            // Each entry pairs the View menu item's name suffix with the main window field of the
            // window or toolbar it controls.
            foreach (string[] w in ("ProjectWindow _projectFrom,OutputWindow _messageInfoFrom,SfrWindow _sfrFrom,RamWindow _ramView,WatchWindow _watchView,"
                + "DisassemblyWindow _disassemblyForm,BuildToolbar toolStripBuild,EditToolbar toolStripCodeEdit,DebugToolbar toolStripDebug,"
                + "StardandToolbar toolStripStardand").Split(',').Select(s => s.Split(' ')))
            {
                bool before = shown(w[1]);
                Click("menuView" + w[0]);
                // One click must flip the visibility and leave the menu check mark matching it;
                // the second click restores the state, so the layout is left as found.
                Assert.True(before != shown(w[1]), w[0]);
                Assert.Equal(shown(w[1]), Ide.Get<ToolStripMenuItem>("menuView" + w[0]).Checked);
                Click("menuView" + w[0]);
                Assert.Equal(before, shown(w[1]));
            }
        }

        [Fact]
        public void HelpManualsAndAboutOpen()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string manuals = null, about = null;
            // Queued in order: the manuals dialog is read and cancelled, then the About box has
            // its version label read.
            Dialogs.Expect(Dialogs.Form<FormManuals>(d => manuals = F<ListBox>(d, "listManuals").Items[0] + "", DialogResult.Cancel));
            Click("helpToolStripMenuItem");
            Dialogs.Expect(Dialogs.Form<AboutBox>(d => about = F<Label>(d, "labelVersion").Text));
            Click("menuHelpAbout");
            Assert.Equal("placeholder-manual.txt", manuals);
            Assert.StartsWith("版本 ", about);
        }

        [Fact]
        public void FindInFilesTakesTheTextLiterally()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string lit = Make("lit.c", "buf0 = a1;\nbuf[0] = (a+1);\n");
            Open(lit);
            Click("menuEditFind");
            foreach (string what in new[] { "buf[0]", "(a+1)", "(a" })
            {
                Find(what, "buttonFindNext", project: true);
                // The results hold exactly the one hit, with CRLF before the summary line.
                Assert.Equal(lit + "(2): buf[0] = (a+1);\r\n查找\"" + what + "\"完成,共找到1处", Ide.Run(() => Results.GetAllText()));
            }
            Assert.Single(Dialogs.Seen);    // the file dialog only
        }

        [Fact]
        public void FindNextStartsAfterTheSelectionAndNeedsADocument()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            Click("menuEditFind");
            // With no document open, Find Next shows a message instead of searching.
            Find("a.b", "buttonFindNext");
            Assert.Equal("没有打开的文档", Dialogs.LastMessage);
            Open(Make("sel.c", "axb\na.b\na.b\n"));
            Select("axb\na.b\n");
            // In "axb\na.b\na.b\n" the selection ends at 8, so the search starts there and finds
            // the second "a.b"; the dot is literal, so "axb" never matches.
            Assert.Equal("8:a.b", Find("a.b", "buttonFindNext"));
            Select("axb");
            Click("menuEditReplace");
            Find("a.b", "buttonReplace", replace: "Q");    // the selection is no match: only the next one is selected
            Assert.Equal("axb\na.b\na.b\n", Text());
            Assert.Equal("4:a.b", Selected());
        }

        [Fact]
        public void CommentRulesForHeadersIncludesAndLineEnds()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string inc = Make("r.inc", "movlw 1\nnop");
            Open(inc, Make("r.h", "a\n  // b\nc\nd"));
            Select("a\n  // b\nc\n");                   // ends at the start of "d": that line stays
            Click("toolStripButtonComments");
            Assert.Equal("//a\n//  // b\n//c\nd", Text());
            Click("menuEditUndo");                  // one step
            Select("a\n  // b\nc\n");
            Click("toolStripButtonUncomments");     // the marker after the indent goes, lines without one stay
            Assert.Equal("a\n   b\nc\nd", Text());
            Open(inc);
            Click("toolStripButtonComments");       // no selection: the caret's line
            Assert.Equal(";movlw 1\nnop", Text());
        }

        [Fact]
        public void BackAndForwardReturnToEditPositionsLikeABrowser()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string x = Make("x.c", "int x;\n");
            Open(x, Make("h.c", "a\nm1\nc\nm2\nm3\n"));
            Ide.Run(() => Editor.GotoLine(3, 0));
            Click("menuEditFind");
            Find("m", "buttonFindNext", project: true);     // no project: the active document
            DoubleClick(Results, "h.c(2)");
            DoubleClick(Results, "h.c(4)");
            Open(x);
            // Back is clicked through the Edit menu item once and the toolbar button twice,
            // covering both entry points.
            Click("selectionBackwardToolStripMenuItem", "toolStripButtonNvgBackward", "toolStripButtonNvgBackward");
            Assert.Equal("h.c:3", Active());            // the third Back stays at the first position
            Click("selectionForwardToolStripMenuItem");
            Assert.Equal("h.c:2", Active());
            DoubleClick(Results, "h.c(5)");             // a new jump drops the positions ahead
            Click("toolStripButtonNvgForward");
            Assert.Equal("h.c:5", Active());
            Click("toolStripButtonNvgBackward");
            Assert.Equal("h.c:2", Active());
        }

        [Fact]
        public void OutputShowsTheNewestPageAndIgnoresLinesWithoutAnExistingFile()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string main = Path.Combine(NewProject(), "main.c");
            Click("menuEditFind");
            Find("main", "buttonFindNext", project: true);
            Assert.Equal("查找结果", Page());
            Click("menuBuildBuild");
            Ide.WaitFor(() => Ide.Main.GetAllOutputText().Contains("compile failed"));
            Assert.Equal("输出", Page());
            // Adds an error line naming a file that does not exist.
            Ide.Run(() => Ide.Main.MessageForm.ShowOutputString("error:" + main + ".old(2):(0) gone\r\n"));
            int seen = Dialogs.Seen.Count;
            // Neither the project line nor the line naming the absent file opens a document or
            // shows a dialog, which the unchanged Seen count confirms.
            DoubleClick(Ide.Main.MessageForm.FrmOutput, "Project : ");
            DoubleClick(Ide.Main.MessageForm.FrmOutput, "gone");
            Assert.Null(Ide.Run(() => Ide.Main.ActivateDocumentForm));
            Assert.Equal(seen, Dialogs.Seen.Count);
        }
    }
}
