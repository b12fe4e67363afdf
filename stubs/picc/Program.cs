// Stand-in for an unlicensed PICC compiler (picc.exe, run by the IDE's CompilerPicc through the chip file's
// compiler item). It runs in Lite Mode, so the IDE's Pro-mode check refuses its builds.
//
// Arguments (as the chip file's option gives them):
//   --chip=<name>            chip name, written into the .ccs
//   --config=<hex words>     configuration words separated by spaces, written into the .ccs
//   -o<path>                 the .ccs file to write; the .lst and .sym files are written beside it
//   --<anything else>        ignored (e.g. --OPT=debug)
//   <file>                   C source files
//
// Rules: a line containing "#error" is an error, and so are unbalanced braces. Each error is printed as
// "error:<file>(<line>):(<column>) <text>" (line 1-based, column 0-based) and the exit code is 1.
// On success every non-empty line inside a function body becomes one code word: the last line of a
// function is a return (0008), a line calling a function of the program is a call (2000 | address),
// any other line a nop (0000). Function main comes first, at address 0.
// Output files:
//   .ccs  "CHIP <name>", "CODE <word address> <word> ..." and "CONFIG <word> ..." lines (hex)
//   .lst  per function a "function _<name>" header and its "Hardware stack levels required when called: N"
//   .sym  "<address hex, 4 digits>\t<line>\t<source file>" per code word
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Picc
{
    class SourceLine
    {
        public string File;
        public int Line;
        public string Text;
    }

    class Function
    {
        public string Name;
        public List<SourceLine> Body = new List<SourceLine>();
        public int Addr;
        public List<Function> Callees = new List<Function>();
    }

    static class Program
    {
        const string Banner = "PICC stand-in compiler V1.0 (Lite Mode)";

        static int errorCount = 0;

        static int Main(string[] args)
        {
            Console.WriteLine(Banner);

            string chip = "";
            string ccsPath = null;
            List<string> configWords = new List<string>();
            List<string> sources = new List<string>();
            foreach (string arg in args)
            {
                if (arg.StartsWith("--chip="))
                {
                    chip = arg.Substring(7);
                }
                else if (arg.StartsWith("--config="))
                {
                    configWords.AddRange(arg.Substring(9).Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries));
                }
                else if (arg.StartsWith("-o"))
                {
                    ccsPath = arg.Substring(2);
                }
                else if (arg.StartsWith("-"))
                {
                    continue;
                }
                else
                {
                    sources.Add(arg);
                }
            }
            if (ccsPath == null || sources.Count == 0)
            {
                Console.WriteLine("error: usage: picc --chip=<name> --config=<words> -o<file.ccs> <source files>");
                return 1;
            }

            List<Function> functions = new List<Function>();
            foreach (string src in sources)
            {
                ParseFile(src, functions);
            }
            foreach (string word in configWords)
            {
                ushort w;
                if (!ushort.TryParse(word, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out w))
                {
                    Console.WriteLine("error: bad configuration word: " + word);
                    errorCount++;
                }
            }
            Function main = functions.Find(f => f.Name == "main");
            if (errorCount == 0 && main == null)
            {
                Console.WriteLine("error: undefined symbol: _main");
                errorCount++;
            }
            if (errorCount > 0)
            {
                Console.WriteLine(string.Format("({0}) error(s)", errorCount));
                return 1;
            }

            // main first, the other functions in source order
            functions.Remove(main);
            functions.Insert(0, main);
            int addr = 0;
            foreach (Function f in functions)
            {
                f.Addr = addr;
                addr += f.Body.Count;
            }
            List<ushort> code = new List<ushort>();
            List<SourceLine> codeLines = new List<SourceLine>();
            foreach (Function f in functions)
            {
                for (int i = 0; i < f.Body.Count; i++)
                {
                    code.Add(Encode(f, i, functions));
                    codeLines.Add(f.Body[i]);
                }
            }

            string outCcs = LocalPath(ccsPath);
            string dir = Path.GetDirectoryName(Path.GetFullPath(outCcs));
            Directory.CreateDirectory(dir);
            WriteCcs(outCcs, chip, code, configWords);
            WriteLst(Path.ChangeExtension(outCcs, ".lst"), chip, functions, code);
            WriteSym(Path.ChangeExtension(outCcs, ".sym"), codeLines);

            Console.WriteLine(string.Format("Program space used {0:X}h ({0}) words", code.Count));
            Console.WriteLine(string.Format("Configuration words: {0}", string.Join(" ", configWords)));
            return 0;
        }

        /// <summary>
        /// The IDE passes Windows-style paths; open them with '/' on Unix.
        /// </summary>
        static string LocalPath(string path)
        {
            return Path.DirectorySeparatorChar == '/' ? path.Replace('\\', '/') : path;
        }

        static void Error(string file, int line, int column, string text)
        {
            Console.WriteLine(string.Format("error:{0}({1}):({2}) {3}", file, line, column, text));
            errorCount++;
        }

        static void ParseFile(string file, List<Function> functions)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(LocalPath(file));
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("error: can't open {0}: {1}", file, ex.Message));
                errorCount++;
                return;
            }

            int depth = 0;
            bool inComment = false;
            StringBuilder header = new StringBuilder();   // text at depth 0 since the last ';' or '}'
            Function cur = null;
            for (int i = 0; i < lines.Length; i++)
            {
                string raw = lines[i];
                // A line counts as an error if it contains "#error" anywhere, even inside a
                // comment, a string or after other code, because this check runs before
                // StripComments. A C preprocessor acts on #error only as a directive that starts
                // the line.
                int col = raw.IndexOf("#error");
                if (col >= 0)
                {
                    string text = raw.Substring(col + 6).Trim();
                    Error(file, i + 1, col, text.Length > 0 ? text : "#error directive");
                    continue;
                }
                string code = StripComments(raw, ref inComment);
                if (depth > 0 && code.Trim().Length > 0 && cur != null)
                {
                    cur.Body.Add(new SourceLine { File = file, Line = i + 1, Text = raw.Trim() });
                }
                for (int c = 0; c < code.Length; c++)
                {
                    char ch = code[c];
                    if (ch == '{')
                    {
                        if (depth == 0)
                        {
                            cur = null;
                            MatchCollection ms = Regex.Matches(header.ToString(), @"([A-Za-z_]\w*)\s*\(");
                            if (ms.Count > 0)
                            {
                                string name = ms[ms.Count - 1].Groups[1].Value;
                                if (functions.Find(f => f.Name == name) == null)
                                {
                                    cur = new Function { Name = name };
                                    functions.Add(cur);
                                }
                            }
                        }
                        depth++;
                    }
                    else if (ch == '}')
                    {
                        if (depth == 0)
                        {
                            Error(file, i + 1, c, "unexpected '}'");
                            continue;
                        }
                        depth--;
                        if (depth == 0)
                        {
                            cur = null;
                            header.Clear();
                        }
                    }
                    else if (depth == 0)
                    {
                        if (ch == ';')
                        {
                            header.Clear();
                        }
                        else
                        {
                            header.Append(ch);
                        }
                    }
                }
                if (depth == 0)
                {
                    header.Append(' ');
                }
            }
            if (depth > 0)
            {
                Error(file, Math.Max(lines.Length, 1), 0, "missing '}'");
            }
        }

        /// <summary>
        /// Removes comments and the contents of string and character literals, so braces in them are not counted.
        /// </summary>
        static string StripComments(string line, ref bool inComment)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < line.Length; i++)
            {
                if (inComment)
                {
                    if (line[i] == '*' && i + 1 < line.Length && line[i + 1] == '/')
                    {
                        inComment = false;
                        i++;
                    }
                    continue;
                }
                if (line[i] == '/' && i + 1 < line.Length && line[i + 1] == '/')
                {
                    break;
                }
                if (line[i] == '/' && i + 1 < line.Length && line[i + 1] == '*')
                {
                    inComment = true;
                    i++;
                    continue;
                }
                if (line[i] == '"' || line[i] == '\'')
                {
                    char q = line[i];
                    sb.Append(q);
                    for (i++; i < line.Length && line[i] != q; i++)
                    {
                        if (line[i] == '\\')
                        {
                            i++;
                        }
                    }
                    sb.Append(q);
                    continue;
                }
                sb.Append(line[i]);
            }
            return sb.ToString();
        }

        static ushort Encode(Function f, int index, List<Function> functions)
        {
            if (index == f.Body.Count - 1)
            {
                return 0x0008;                                  // return
            }
            bool inComment = false;
            string code = StripComments(f.Body[index].Text, ref inComment);
            foreach (Match m in Regex.Matches(code, @"([A-Za-z_]\w*)\s*\("))
            {
                Function callee = functions.Find(x => x.Name == m.Groups[1].Value);
                if (callee != null && callee.Body.Count > 0)
                {
                    if (!f.Callees.Contains(callee))
                    {
                        f.Callees.Add(callee);
                    }
                    return (ushort)(0x2000 | (callee.Addr & 0x7FF));   // call
                }
            }
            return 0x0000;                                      // nop
        }

        static int StackLevels(Function f, List<Function> visiting)
        {
            if (visiting.Contains(f))
            {
                return 0;
            }
            visiting.Add(f);
            int levels = 0;
            foreach (Function callee in f.Callees)
            {
                levels = Math.Max(levels, 1 + StackLevels(callee, visiting));
            }
            visiting.Remove(f);
            return levels;
        }

        static void WriteCcs(string path, string chip, List<ushort> code, List<string> configWords)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("; " + Banner);
            sb.AppendLine("CHIP " + chip);
            for (int addr = 0; addr < code.Count; addr += 16)
            {
                sb.Append(string.Format("CODE {0:X4}", addr));
                for (int i = addr; i < code.Count && i < addr + 16; i++)
                {
                    sb.Append(string.Format(" {0:X4}", code[i]));
                }
                sb.AppendLine();
            }
            if (configWords.Count > 0)
            {
                sb.Append("CONFIG");
                foreach (string word in configWords)
                {
                    sb.Append(string.Format(" {0:X4}", ushort.Parse(word, NumberStyles.HexNumber, CultureInfo.InvariantCulture)));
                }
                sb.AppendLine();
            }
            File.WriteAllText(path, sb.ToString());
        }

        static void WriteLst(string path, string chip, List<Function> functions, List<ushort> code)
        {
            List<string> lines = new List<string>();
            lines.Add(string.Format(";; {0}, chip {1}", Banner, chip));
            foreach (Function f in functions)
            {
                lines.Add(string.Format(";; *************** function _{0} *****************", f.Name));
                lines.Add(string.Format(";;\t\tHardware stack levels required when called: {0,4}", StackLevels(f, new List<Function>())));
                for (int i = 0; i < f.Body.Count; i++)
                {
                    SourceLine sl = f.Body[i];
                    lines.Add(string.Format("  {0:X4}  {1:X4}  {2}({3}): {4}", f.Addr + i, code[f.Addr + i], sl.File, sl.Line, sl.Text));
                }
            }
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < lines.Count; i++)
            {
                sb.AppendLine(string.Format("{0,6} {1}", i + 1, lines[i]));
            }
            File.WriteAllText(path, sb.ToString());
        }

        static void WriteSym(string path, List<SourceLine> codeLines)
        {
            StringBuilder sb = new StringBuilder();
            for (int addr = 0; addr < codeLines.Count; addr++)
            {
                sb.Append(string.Format("{0:X4}\t{1}\t{2}\n", addr, codeLines[addr].Line, codeLines[addr].File));
            }
            File.WriteAllText(path, sb.ToString());
        }
    }
}
