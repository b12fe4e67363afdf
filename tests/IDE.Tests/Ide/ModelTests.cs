/*
 * Checks the project model end to end: projects created, saved, reopened and converted from the
 * old INI format through the IDE's menus, chip files read by ChipLoader, macro expansion of build
 * command lines and detection of source file encodings. UI steps queue dialog answers with
 * Dialogs.Expect before the Ide.Click that opens them. The loader and expander tests build
 * ProjectFile and Project objects directly in Ide.Work. Values are compared as one space-joined
 * string built with J, with paths normalised to forward slashes by N. Chip files written by
 * WriteChip go into the program folder and are deleted in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using IDE.Src;
using IDE.Src.GUIs;
using Xunit;

namespace IDE.Tests.Ide
{
    // Project files (new and old format), chip files, the build's macro expansion and source encodings
    [Collection("IDE")]
    public class ModelTests
    {
        private static IdeFixture Ide { get { return IdeProcess.Ide; } }
        private static Project Cur { get { return Ide.Main.PrjManager.CurProject; } }
        /// <summary>
        /// GBK is used for old project files and Chinese sources, and as the expected result of the
        /// encoding checks.
        /// </summary>
        private static readonly Encoding Gbk = Encoding.GetEncoding("GBK");
        private static T F<T>(object o, string name) { return (T)Dialogs.Field(o, name); }
        /// <summary>
        /// Forward slashes only, so paths built with either separator compare equal.
        /// </summary>
        private static string N(string path) { return path.Replace('\\', '/'); }
        /// <summary>
        /// Joins values with spaces, so many fields are asserted in one string; empty values leave
        /// adjacent spaces.
        /// </summary>
        private static string J(params object[] v) { return string.Join(" ", v); }

        // Project > New Project in Ide.Work with the shipped chip
        private static string NewProject(string name)
        {
            Dialogs.Expect(Dialogs.Form<FormNewProject>(d =>
            {
                F<TextBox>(d, "textName").Text = name;
                F<TextBox>(d, "textFolder").Text = Ide.Work;
                // Picked by name rather than index, so the chip is fixed whatever the list order.
                F<ComboBox>(d, "comboChip").SelectedItem = "EMU8F100";
            }));
            Ide.Click("menuProjectNewProject");
            return Path.Combine(Ide.Work, name);
        }

        // the project window's tree as text(children)
        private static string Tree()
        {
            // Declared null first so the lambda can call itself for child nodes; a project with
            // folder lib gives "p1 [EMU8F100](lib(util.c),main.c)".
            Func<TreeNodeCollection, string> t = null;
            t = ns => string.Join(",", ns.Cast<TreeNode>().Select(n => n.Text + (n.Nodes.Count > 0 ? "(" + t(n.Nodes) + ")" : "")));
            return Ide.Run(() => t(F<TreeView>(Dialogs.Field(Ide.Main, "_projectFrom"), "treeViewProject").Nodes));
        }

        // the shipped chip file with another name and the edits of ChipEdits (pairs of old, new text), in the program folder
        private static string WriteChip(string name)
        {
            string dir = Path.Combine(Application.StartupPath, "configuration", "chips");
            // Renames the chip only where the name stands alone between tags, then applies each
            // edit pair in turn.
            string xml = File.ReadAllText(Path.Combine(dir, "EMU8F100.chip")).Replace(">EMU8F100<", ">" + name + "<");
            for (int i = 0; i < ChipEdits.Length; i += 2)
            {
                xml = xml.Replace(ChipEdits[i], ChipEdits[i + 1]);
            }
            // The copy lands in the program's chips folder beside the shipped one, so callers must
            // delete it.
            File.WriteAllText(Path.Combine(dir, name + ".chip"), xml);
            return Path.Combine(dir, name + ".chip");
        }

        /// <summary>
        /// Even indices hold the text to find and odd ones its replacement; the empty replacement
        /// drops &lt;stack&gt;8&lt;/stack&gt; entirely.
        /// </summary>
        private static readonly string[] ChipEdits = { "<stack-level>8", "<stack-level>6", "<debuger id=\"0201\"", "<debuger id=\"0301\"",
            "version=\"1\">", "version=\"1\" firmeware-id=\"11\">", "config-item=\"false\" config-item-id=\"0\"", "config-item=\"true\" config-item-id=\"5\" firmeware-id=\"2A\"",
            "<id>0201</id>", "<id>0</id>", "<stack>8</stack>", "", "or-value=\"3F78\"", "or-value=\"0000\"",
            "</option>", "</option><action-after-compile><action-item name=\"hex\" command-path=\"h\" ignore-error=\"TRUE\">-x</action-item></action-after-compile>" };

        [Fact]
        public void ProjectSavedAndOpenedAgainKeepsChipFilesFoldersConfigAndRecords()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string dir = NewProject("p1");
            Directory.CreateDirectory(Path.Combine(dir, "lib"));
            File.WriteAllText(Path.Combine(dir, "lib", "util.c"), "");
            // The folder answer makes Add Folder take lib with util.c into the project.
            Dialogs.Expect(Dialogs.Folder(Path.Combine(dir, "lib")));
            Ide.Click("menuProjectAddFolder");
            Dialogs.Expect(Dialogs.Form<FormSetCodeOption>(d => F<List<ComboBox>>(d, "_valueBoxes")[0].SelectedIndex = 3)); // FOSC = RC
            Ide.Click("menuProjectSetCodeOption");
            Dialogs.Expect(Dialogs.Form<FormProjectSettings>(d =>
            {
                // Entry file index 1 becomes lib/util.c, as the reopened project shows.
                F<ComboBox>(d, "comboEntryFile").SelectedIndex = 1;
                F<NumericUpDown>(d, "numericStack").Value = 5;
                F<CheckBox>(d, "checkCleanRam").Checked = true;
            }));
            Ide.Click("menuProjectSettings");
            Ide.Click("menuProjectSaveProject");
            // After closing, the tree is empty, so everything checked next comes only from the
            // saved file.
            Ide.Click("menuProjectCloseProject");
            Assert.Equal("", Tree());

            Dialogs.Expect(Dialogs.Files(Path.Combine(dir, "p1.hsprj2")));
            Ide.Click("menuProjectOpenProject");
            // The saved layout returns with the folder listed before main.c.
            Assert.Equal("p1 [EMU8F100](lib(util.c),main.c)", Tree());
            // ConfigValues keeps 20 entries, and the entry file, stack 5 and clean-RAM setting
            // survive the save and reopen.
            Assert.Equal(J(0x3FFB, 20, N(dir) + "/lib/util.c", 5, true), Ide.Run(() => J(Cur.ConfigValues[0], Cur.ConfigValues.Length, N(Cur.EntryFile), Cur.Stack, Cur.IsCleanRam)));
        }

        [Fact]
        public void OldFormatProjectOpensAsANewFormatOne()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string dir = Path.Combine(Ide.Work, "old");
            Directory.CreateDirectory(dir);
            // Written in GBK with CRLF lines; Key7 is quoted, and the Inc section's key is lower
            // case.
            File.WriteAllText(Path.Combine(dir, "old.hsprj"), "[Name]\r\nPrjName=旧项目\r\nChipType = EMU8F100\r\nKuFileType=False\r\n"
                + "[Src]\r\nKey0=main.c\r\nKey7=\"io.c\"\r\n[Inc]\r\nkey0=io.h\r\n", Gbk);
            Dialogs.Expect(Dialogs.Files(Path.Combine(dir, "old.hsprj")));
            Ide.Click("menuProjectOpenProject");

            // Opening converts it: a message asks for the configuration to be redone, and an
            // .hsprj2 file is written next to the old one.
            Assert.Contains("重新配置config", Dialogs.LastMessage);
            Assert.True(File.Exists(Path.Combine(dir, "old.hsprj2")));
            // Src and Inc keys become src and inc folders, with the quotes stripped from io.c.
            Assert.Equal("old [EMU8F100](src(main.c,io.c),inc(io.h))", Tree());
            // The converted project is CCS with stack 8, and its first file resolves under src.
            Assert.Equal(J(ProjectOutputType.CCS, 8, N(dir) + "/src/main.c"), Ide.Run(() => J(Cur.PrjOutputType, Cur.Stack, N(Cur.GetFiles(null, null, null)[0].Path))));
        }

        [Fact]
        public void ChipFileLoadsWhenTheProjectChangesChip()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string chip = WriteChip("TSTEDIT");
            try
            {
                NewProject("p3");
                // Two answers queued in the order the dialogs appear: the chip chooser first, then
                // the code option dialog left unchanged.
                Dialogs.Expect(Dialogs.Form<FormChooseChip>(d => F<ListBox>(d, "listChips").SelectedItem = "TSTEDIT"));
                Dialogs.Expect(Dialogs.Form<FormSetCodeOption>(null));
                Ide.Click("menuProjectChangeChip");
                Assert.Equal("p3 [TSTEDIT](main.c)", Tree());
                Assert.Equal("配置已保存", Dialogs.LastMessage);
                Assert.Equal(0x82u, Ide.Run(() => Cur.ConfigValues[0])); // its defaults FOSC=2, CP=1, no or-value
            }
            finally
            {
                // Deleted even on failure so the extra chip does not stay in the program folder.
                File.Delete(chip);
            }
        }

        [Fact]
        public void BuildExpandsTheChipsCommandLineOverTheProject()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string dir = NewProject("p4");
            // main.c holds GBK bytes and b.c is written as UTF-16 with its byte order mark, so the
            // build sees two encodings.
            byte[] main = Gbk.GetBytes("// 主程序\r\nvoid main(void)\r\n{\r\n    f();\r\n}\r\n");
            string b = "void f(void)\r\n{\r\n    return;\r\n}\r\n";
            File.WriteAllBytes(Path.Combine(dir, "main.c"), main);
            File.WriteAllText(Path.Combine(dir, "b.c"), b, Encoding.Unicode);
            Dialogs.Expect(Dialogs.Files(Path.Combine(dir, "b.c")));
            Ide.Click("menuProjectAddFile");
            Ide.Click("menuBuildBuild");
            // Waits until the output reports the failed compile; the checks below read what the
            // build left behind.
            Ide.WaitFor(() => Ide.Main.GetAllOutputText().Contains("compile failed"));

            // $(ConfigWord), -o$(OutDir)\$(ProjectName).ccs, $AddEndponitStrForeach over $GetFiles
            Assert.Contains("Configuration words: 3FFA 0000 ", Ide.Run(() => Ide.Main.GetAllOutputText()));
            // The symbol file lands in out/p4.sym, built from the expanded output folder and
            // project name.
            string sym = N(File.ReadAllText(Path.Combine(dir, "out", "p4.sym")));
            Assert.Contains("\t4\t" + N(dir) + "/main.c", sym);
            Assert.Contains("\t3\t" + N(dir) + "/b.c", sym);
            Assert.Contains("Pro Mode", string.Join("|", Dialogs.Seen));
            // DoCompile keeps GBK sources and writes others as UTF-8 without BOM
            Assert.Equal(main, File.ReadAllBytes(Path.Combine(dir, "main.c")));
            Assert.Equal(Encoding.ASCII.GetBytes(b), File.ReadAllBytes(Path.Combine(dir, "b.c")));
        }

        private static IEnumerable<string> Paths(ProjectFolder f)
        {
            // Flattens depth first: the folder's path, then its files, then each subfolder in
            // turn, so a change in order also fails the comparison.
            return new[] { f.FolderPath }.Concat(f.FileList).Concat(f.SubFolderList.SelectMany(Paths)).Select(N);
        }

        [Fact]
        public void ProjectFileLoaderReadsBackEveryElementItWrites()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string dir = Ide.Work, path = dir + "/r.hsprj2";
            // Three config values, a backslashed output folder and a non-default type exercise
            // every element the writer emits.
            ProjectFile p = new ProjectFile { ProjectPath = path, ChipName = "EMU8F100", ConfigValues = new uint[] { 0x3F, 0xABCD, 0x12345 },
                PrjOutputType = ProjectOutputType.LIB, OptLevel = "9", OutputDir = dir + "\\bin\\out", Configuration = "Release", Stack = 5 };
            p.Properties.IsCleanRam = true;
            ProjectFolder b = new ProjectFolder { FolderPath = dir + "/a/b", FileList = { dir + "/a/b/y.asm" } };
            p.HsprjFileFolder.FileList.Add(dir + "/main.c");
            p.HsprjFileFolder.SubFolderList.Add(new ProjectFolder { FolderPath = dir + "/a", FileList = { dir + "/a/x.c" }, SubFolderList = { b } });
            // r1's value holds XML-special characters, which must come back as written; r2 sets
            // only its name.
            ProjectRecordItem.AddProjectRecordValue(p.ProjectRecordMap, new ProjectRecordItem { Name = "r1", Value = "v<&>", Address = "2007", Destination = "ccs" });
            ProjectRecordItem.AddProjectRecordValue(p.ProjectRecordMap, new ProjectRecordItem { Name = "r2" });
            p.SaveFile();
            // Each load starts from a fresh ProjectFile with only the path set, so nothing carries
            // over from p.
            Func<ProjectFile> load = () => { ProjectFile f = new ProjectFile { ProjectPath = path }; new ProjectFileLoader(f).LoadHsprj2File(path); return f; };
            ProjectFile q = load();
            ProjectRecordItem r1 = q.ProjectRecordMap["r1"], r2 = q.ProjectRecordMap["r2"];
            // r2's empty value, address and destination leave three trailing spaces in the joined
            // string.
            Assert.Equal(J("EMU8F100 1.0 LIB True 9 Release 5", N(dir) + "/bin/out v<&> 2007 ccs   "),
                J(q.ChipName, q.FileVersion, q.PrjOutputType, q.Properties.IsCleanRam, q.OptLevel, q.Configuration, q.Stack, N(q.OutputDir), r1.Value, r1.Address, r1.Destination, r2.Value, r2.Address, r2.Destination));
            // The three stored values are padded with 17 zeros to the full 20.
            Assert.Equal(new uint[] { 0x3F, 0xABCD, 0x12345 }.Concat(new uint[17]), q.ConfigValues);
            Assert.Equal(Paths(p.HsprjFileFolder), Paths(q.HsprjFileFolder));
            string first = File.ReadAllText(path);
            q.SaveFile();
            // Saving what was loaded reproduces the file text exactly.
            Assert.Equal(first, File.ReadAllText(path));

            // optional elements left out, a type that is not lib
            File.WriteAllText(path, "<project><chip/><ver/><config-values count=\"2\">3f 1</config-values><type>x</type><output-dir/><folder/></project>");
            q = load();
            // Defaults follow: CCS, no clean RAM, OptLevel debug, empty configuration, stack 0 and
            // no records; config values are hex, so "3f 1" reads as 63 and 1.
            Assert.Equal("CCS False debug  0 63 1 0", J(q.PrjOutputType, q.Properties.IsCleanRam, q.OptLevel, q.Configuration, q.Stack, q.ConfigValues[0], q.ConfigValues[1], q.ProjectRecordMap.Count));
        }

        [Fact]
        public void ChipLoaderReadsTheChipFileAndGetDebugDeviceMapsItsSimulator()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            // Reads the shipped chip; the joined strings check RAM, SFR bits, config items and
            // compiler entries as loaded.
            Chip c = ChipLoader.LoadChip("EMU8F100");
            Ram r = c.RamInfoList[0].Rams[1];
            Sfr st = c.SfrInfoList[0].Sfrs[3], tris = c.SfrInfoList[0].Sfrs[8], bit = st.Bits[7];
            Assert.Equal("EMU8F100 513 513 8 1 32 128 160 32 1 160 160 160 True", J(c.Name, c.ChipID, c.DebugChipID, c.StackLevel, c.ConfigCountInChip, c.RamStartAddr, c.EEPROM.Size,
                r.StartAddr, r.Size, r.Bank, r.ReadStartAddr, r.WriteStartAddr, r.ValueAddr, r.Visable));
            Assert.Equal("STATUS C,DC,Z,PD,TO,RP0,RP1,IRP 7 3 3 True TRISA 133 1", J(st.Name, string.Join(",", st.Bits.Select(s => s.Name)), bit.Addr, bit.ReadAddr, bit.WriteAddr, bit.AddrVisable, tris.Name, tris.Addr, tris.Bank));
            ConfigWordItem fosc = c.ConfigItemList[0];
            Assert.Equal("FOSC 2 HS 4 RC振荡 振荡器选择 16378 1 3 13312", J(fosc.Name, fosc.Width, fosc.SelectedValueItem.Name, fosc.ConfigValueList.Count, fosc.ConfigValueList[3].Notice, fosc.Description,
                c.DefaultConfigWord[0], c.CallInsts.Count, c.ReturnInsts.Count, c.ReturnInsts[1].Value));
            CompilerItemInfo item = c.CompilerInfoList[0].CompilerItemInfoList[0];
            // GetCompiler finds the c entry for "C" and "Release", so type and mode compare
            // without case; there is no lib entry for Debug and no device 2, 2.
            Assert.Equal("c ccs $(CompilerPath)\\bin\\picc.exe compatible,debug,release True True True", J(item.Type, item.OutType, item.CommandPath, string.Join(",", c.CompilerInfoList[0].Mode),
                c.GetCompiler("C", "Release", "ccs") != null, c.GetCompiler("c", "Debug", "lib") == null, c.GetDebugDevice(2, 2) == null));
            DebugSimulator sim = c.GetDebugDevice(2, 1).FindDebugSimulator(16, 1);
            Assert.Equal("2 10 8199 513 8 False picc", J(sim.PCL, sim.PCH, sim.ConfigWordAddr, sim.ID, sim.Stack, sim.Config, c.DebugerInfoList[0].DebugerC));

            // the simulator's config and firmware id reach DebugSimulator; id and stack fall back to debuger and chip
            string file = WriteChip("TSTEDIT"), bad = file.Replace("TSTEDIT", "TSTBAD");
            // TSTBAD is a byte copy of TSTEDIT, so the name inside no longer matches its file
            // name.
            File.Copy(file, bad);
            try
            {
                c = ChipLoader.LoadChip("TSTEDIT");
                DeviceInfo dev = c.DebugerInfoList[0].DebugDeviceList[0];
                sim = c.GetDebugDevice(2, 1).SimulatorList[0];
                IdeAction act = c.CompilerInfoList[0].CompilerItemInfoList[0].ActionAfterList[0];
                // Firmware ids written as hex 11 and 2A read as 17 and 42, and debuger id 0301
                // gives 769.
                Assert.Equal("17 42 True 5 769 6 hex h -x True", J(dev.FirmewareID, dev.SimulatorList[0].FirmewareID, sim.Config, sim.ConfigID, sim.ID, sim.Stack, act.Name, act.CommandPath, act.Option, act.IgnoreErr));
                // Loading the copy whose inner name differs throws with chip-name in the message;
                // a chip with no file throws a different message.
                Assert.Equal("芯片TSTBAD的配置项错误:ERROR:chip-name", Assert.Throws<Exception>(() => ChipLoader.LoadChip("TSTBAD")).Message);
                Assert.Equal("该版本不支持芯片[NOSUCH]", Assert.Throws<Exception>(() => ChipLoader.LoadChip("NOSUCH")).Message);
            }
            finally
            {
                File.Delete(file);
                File.Delete(bad);
            }
        }

        [Fact]
        public void ExpandableParameterExpandsMacrosAndFunctionsOverAProject()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string dir = Ide.Work, d = N(dir);
            Directory.CreateDirectory(dir + "/a");
            File.WriteAllText(dir + "/a/x.c", "");
            File.WriteAllText(dir + "/a/y.asm", "");
            Project p = new Project { ProjectPath = dir + "/e.hsprj2", Stack = 5, PrjOutputType = ProjectOutputType.LIB, OutputDir = dir + "\\out" };
            p.OnChipChanged(ChipLoader.LoadChip("EMU8F100"));
            // Set after the chip, these two values expand below as "3FFA 0001 ": four hex digits
            // each, with a space after every one.
            p.ConfigValues = new uint[] { 0x3FFA, 0x1 };
            p.AddFile(dir + "/main.c", null);
            p.AddFolder(dir + "/a", null);
            p.EntryFile = "main.c";
            ExpandableParameter ep = new ExpandableParameter(p);
            Func<string, string> x = s => N(ep.GetExpandedParameterString(s));

            // Each $(...) macro expands in place; OutDir comes back with forward slashes after N.
            Assert.Equal(d + "|e|e.hsprj2|EMU8F100|0201|lib|5|3FFA 0001 |main.c|false|" + d + "/out",
                x("$(ProjectDir)|$(ProjectName)|$(ProjectFileName)|$(ChipName)|$(ChipID)|$(ProjectType)|$(StackLevel)|$(ConfigWord)|$(EntryFile)|$(CcsProtect)|$(OutDir)"));
            // $GetFiles('.c',';') keeps .c files with ';' after each; the wildcard list also takes
            // y.asm, main.c first and then the folder's files.
            Assert.Equal(J(d + "/main.c;" + d + "/a/x.c;", d + "/main.c," + d + "/a/x.c," + d + "/a/y.asm,"), x("$GetFiles('.c',';') $GetFiles('*.c;*.asm',',')"));
            // The prefix -I and an empty suffix wrap each folder from $GetFolders, joined with a
            // trailing space.
            Assert.Equal("-I" + d + " -I" + d + "/a ", x("$AddEndponitStrForeach('-I','',$GetFolders(';'),';',' ')"));
            // Nested calls expand inside out; AddEndponitStr('a','b','c') gives "acb", putting the
            // third argument between the first and second.
            Assert.Equal("[acb] x-y.c a/b", ep.GetExpandedParameterString("[$AddEndponitStr('a','b','c')] $StrReplace('_','-',$StrCat('x_','y.c')) $StrReplace('\\','/','a\\b')"));
            // Arguments without a comma between them throw.
            Assert.Contains("非预期的命令参数", Assert.Throws<Exception>(() => ep.GetExpandedParameterString("$StrCat('a' 'b')")).Message);
            // With no project every macro and function expands to nothing.
            Assert.Equal("", new ExpandableParameter(null).GetExpandedParameterString("$(ChipName)$GetFiles('.c',';')"));
        }

        [Fact]
        public void OldFormatIniAndSourceEncodingsAreReadAsDoCompileExpects()
        {
            if (IdeProcess.RunsElsewhere(this)) return;
            string path = Ide.Work + "/o.hsprj", dir = N(Ide.Work);
            // Comment lines, a lower-case section name, spaced and quoted values and single quotes
            // are all accepted; ;Key1 and Key100 are not listed.
            File.WriteAllText(path, "; old\r\n[name]\r\n CHIPTYPE = \"EMU8F100\" \r\n[Src]\r\nkey0=主.c\r\n;Key1=no.c\r\nKey5='io.c'\r\nKey100=no.c\r\n[Inc]\r\nKey99=io.h\r\n", Gbk);
            ProjectFile p = new ProjectFile();
            p.OpenRenvitiaFile(path);
            // Without a KuFileType line the type comes out LIB, and paths go under src and inc
            // below the project folder.
            Assert.Equal("EMU8F100 LIB /src/主.c /src/io.c /inc/io.h", J(p.ChipName, p.PrjOutputType, J(p.HsprjFileFolder.SubFolderList.SelectMany(f => f.FileList).Select(f => N(f).Substring(dir.Length)).ToArray())));
            StringBuilder sb = new StringBuilder();
            // A 4-character buffer receives only 3 characters, which is the count returned.
            Assert.Equal(3, Win32API.GetPrivateProfileString("Name", "ChipType", "", sb, 4, path));
            // For an absent file the default "d" is copied, so the length is 1.
            Assert.Equal(1, Win32API.GetPrivateProfileString("Name", "ChipType", "d", sb, 9, path + "x"));

            // Each case rewrites the same file and asks for its encoding; Assert.Same needs the
            // exact encoding instances returned.
            Func<byte[], Encoding> enc = b => { File.WriteAllBytes(path, b); return FileEncodingAnalyzer.GetEncoding(path); };
            Assert.Same(Encoding.ASCII, enc(Encoding.ASCII.GetBytes("int a;\r\n")));
            Assert.Same(Encoding.GetEncoding("GBK"), enc(Gbk.GetBytes("// 中文注释\r\n")));
            Assert.Same(Encoding.UTF8, enc(new UTF8Encoding(false).GetBytes("// 中文注释\r\n")));
            Assert.Same(Encoding.UTF8, enc(new byte[] { 0xEF, 0xBB, 0xBF, 0x61 }));
            // The UTF-16 little-endian preamble alone is enough for Unicode.
            Assert.Same(Encoding.Unicode, enc(Encoding.Unicode.GetPreamble()));
            // a UTF-8 sequence cut off at the end and a surrogate are GBK pairs; 0xFF is neither
            Assert.Same(Gbk, enc(new byte[] { 0x61, 0xE4, 0xB8 }));
            Assert.Same(Gbk, enc(new byte[] { 0xED, 0xA0, 0x80 }));
            Assert.Same(Encoding.UTF8, enc(new byte[] { 0x61, 0xFF }));
        }
    }
}
