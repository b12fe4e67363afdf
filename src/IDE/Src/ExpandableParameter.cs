/*
 * Builds a table of project and chip macros from a Project and expands them inside command
 * strings. The constructor takes a string snapshot of every value once, so later project changes
 * are not seen until a new instance is made. GetExpandedParameterString first substitutes the
 * fixed $(Name) macros by plain text replacement. It then repeatedly finds a $name( call, hands
 * the rest of the string to FuncPrameterExpandParser, and splices the result back in place of the
 * consumed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Text.RegularExpressions;

namespace IDE.Src
{
    public class ExpandableParameter
    {

        public Project CurProject
        {
            get;
            set;
        }

        //芯片名字
        public string ChipName
        {
            get;
            set;
        }
        //芯片ID
        public string ChipID
        {
            get;
            set;
        }
        //芯片版本
        public string ChipVer
        {
            get;
            set;
        }
        //目标CCS文件版本号
        public string CCSFileVer
        {
            get;
            set;
        }
        //芯片RAM大小
        public string RamSize
        {
            get;
            set;
        }
        //Ram起始地址
        public string RamStartAddr
        {
            get;
            set;
        }
        //复位地址
        public string ResetAddr
        {
            get;
            set;
        }
        //用户ROM区大小
        public string UserRomSize
        {
            get;
            set;
        }
        //版体ROM区大小
        public string OtpBodySize
        {
            get;
            set;
        }
        //工程类型
        public string ProjectType
        {
            get;
            set;
        }
        //输出目录
        public string OutDir
        {
            get;
            set;
        }
        //配置表名字
        public string ConfiguarationName
        {
            get;
            set;
        }
        //工程文件路径的完整路径
        public string ProjectPath
        {
            get;
            set;
        }
        //工程文件路径的目录部分
        public string ProjectDir
        {
            get;
            set;
        }
        //工程名字
        public string ProjectName
        {
            get;
            set;
        }
        //工程文件名
        public string ProjectFileName
        {
            get;
            set;

        }
        //工程文件路径全名
        public string ProjectFullName
        {
            get;
            set;

        }
        //构建目标完整路径 //非lib构建目标为Out文件，构建目标为lib工程文件
        public string TargetName
        {
            get;
            set;

        }
        //构建目标目录
        public string TargetDir
        {
            get;
            set;

        }
        //开发环境所在目录
        public string DevEnvDir
        {
            get;
            set;

        }
        //堆栈级数
        public string StackLevel
        {
            get;
            set;

        }
        //编译器路径
        public string CompilerPath
        {
            get;
            set;

        }
        //配置字
        public string ConfigWord
        {
            get;
            set;

        }

        public string EntryFile
        {
            get;
            set;

        }
        public string CcsProtect
        {
            get;
            set;

        }

        /// <summary>
        /// With a null project every property stays null. GetExpandedParameterString then deletes
        /// each $(Name) macro, because String.Replace treats a null new value as removal.
        /// </summary>
        public ExpandableParameter(Project prj)
        {
            if (prj != null)
            {
                CurProject = prj;
                //能共用地方放Configuarationprj
                ChipName = CurProject.CurChip.Name;
                // The chip ID becomes at least four uppercase hex digits, e.g. 0xD3 gives "00D3".
                ChipID = string.Format("{0:X4}", CurProject.CurChip.ChipID);
                ChipVer = CurProject.CurChip.ChipVer.ToString();
                CCSFileVer = CurProject.CurChip.CCSFileVer.ToString();
                RamSize = CurProject.CurChip.RamSize.ToString();
                RamStartAddr = CurProject.CurChip.RamStartAddr.ToString();
                ResetAddr = CurProject.CurChip.ResetAddr.ToString();
                UserRomSize = CurProject.CurChip.UserRomSize.ToString();
                OtpBodySize = CurProject.CurChip.OtpBodySize.ToString();
                // The output type and the library mode are compared as integers. Any other output
                // type is reported as "ccs".
                ProjectType = ((int)CurProject.PrjOutputType == (int)CompilerMode.Mode_lib_Compiler) ? "lib" : "ccs";

                OutDir = CurProject.OutputDir;
                ConfiguarationName = CurProject.Configuration;

                ProjectPath = CurProject.ProjectPath;
                ProjectDir = Path.GetDirectoryName(CurProject.ProjectPath);
                ProjectName = Path.GetFileNameWithoutExtension(CurProject.ProjectPath);
                ProjectFileName = Path.GetFileName(CurProject.ProjectPath);
                ProjectFullName = CurProject.ProjectPath;

                // ProjectPath, ProjectFullName and TargetName all hold the same full project path,
                // and TargetDir repeats OutDir.
                TargetName = CurProject.ProjectPath;
                TargetDir = CurProject.OutputDir;

                // DevEnvDir and CompilerPath are both the directory of the running executable.
                DevEnvDir = Path.GetDirectoryName(Application.ExecutablePath);
                StackLevel = CurProject.Stack.ToString();
                CompilerPath = Path.GetDirectoryName(Application.ExecutablePath);

                EntryFile = CurProject.EntryFile;
                CcsProtect = (CurProject.CcsProtect == true) ? "true" : "false";

                // The config words are copied element by element, so the masking below leaves
                // CurProject.ConfigValues unchanged.
                uint[] configValue = new uint[CurProject.ConfigValues.Length];
                for (int i = 0; i < configValue.Length; i++)
                {
                    configValue[i] = CurProject.ConfigValues[i];
                }
                // For this chip ID four bits are cleared: bit 12 of word 0, bits 13 and 7 of word
                // 1 (mask 0x2080), bit 13 of word 2 and bit 1 of word 3. The copy must therefore
                // hold at least four words, or the indexing throws.
                if (CurProject.CurChip.ChipID == 0xd3)
                {
                    uint mask = 0x0;

                    mask = 0x1 << 12;
                    configValue[0] &= ~mask; //4k --外部晶振 必须

                    mask = 0x1 << 13 | 0x1 << 7;
                    configValue[1] &= ~mask; // 4分频 关看门狗，关低电压检测 必须

                    mask = 0x1 << 13;
                    configValue[2] &= ~mask;  // 关增强时钟

                    mask = 0x1 << 1;
                    configValue[3] &= ~mask;  // 关高电压检测
                }
                string strConfigWord = "";
                // Each word becomes at least four uppercase hex digits plus a space, e.g. {0x3FFF,
                // 0x1} gives "3FFF 0001 " with a trailing space.
                for (int i = 0; i < configValue.Length; i++)
                {
                    strConfigWord = strConfigWord + string.Format("{0:X4} ", configValue[i]);
                }

                ConfigWord = strConfigWord;

            }
        }
        /// <summary>
        /// Returns "" for null input. The fixed macros are replaced before function calls are
        /// parsed, so a quoted function argument can contain a macro such as $(ProjectDir) already
        /// expanded.
        /// </summary>
        public string GetExpandedParameterString(String strSrc)
        {
            String res = strSrc;
            if (res == null)
            {
                return "";
            }
            res = res.Replace("$(ChipName)", ChipName);
            res = res.Replace("$(UserRomSize)", UserRomSize);
            res = res.Replace("$(OtpBodySize)", OtpBodySize);
            res = res.Replace("$(RamSize)", RamSize);
            res = res.Replace("$(RamStartAddr)", RamStartAddr);
            res = res.Replace("$(ResetAddr)", ResetAddr);
            res = res.Replace("$(ChipID)", ChipID);
            res = res.Replace("$(ChipVer)", ChipVer);
            res = res.Replace("$(CCSFileVer)", CCSFileVer);
            res = res.Replace("$(ProjectType)", ProjectType);
            res = res.Replace("$(OutDir)", OutDir);
            res = res.Replace("$(ConfiguarationName)", ConfiguarationName);
            res = res.Replace("$(ProjectName)", ProjectName);
            res = res.Replace("$(ProjectFileName)", ProjectFileName);
            res = res.Replace("$(TargetName)", TargetName);
            res = res.Replace("$(ProjectFullName)", ProjectFullName);
            res = res.Replace("$(ProjectPath)", ProjectPath);
            res = res.Replace("$(DevEnvDir)", DevEnvDir);
            res = res.Replace("$(TargetDir)", TargetDir);
            res = res.Replace("$(ProjectDir)", ProjectDir);
            res = res.Replace("$(StackLevel)", StackLevel);
            res = res.Replace("$(CompilerPath)", CompilerPath);
            res = res.Replace("$(ConfigWord)", ConfigWord);
            res = res.Replace("$(EntryFile)", EntryFile);
            res = res.Replace("$(CcsProtect)", CcsProtect);
            #region 带参数的函数支持

            while (true)
            {
                // Matches a '$' followed by non-space characters and a '('. Only the start of the
                // match is used, and parsing begins at that '$'.
                string regex = "\\$\\S+\\(";
                Match m = Regex.Match(res, regex);
                if (!m.Success) { break; }
                string replaceString = "";

                FuncPrameterExpandParser fpExpandParser = new FuncPrameterExpandParser();

                //提供工程信息
                fpExpandParser.CurProject = this.CurProject;

                // The parser sees the text from the '$' to the end of the string, so its CurPos
                // after parsing equals the length of the call it consumed.
                fpExpandParser.FuncStringSrc = res.Substring(m.Index);
                replaceString = fpExpandParser.GetExpandString();
                // E.g. for "$StrCat('a','b') x" the parser stops at 16, those 16 characters are
                // removed and "ab" is inserted, leaving "ab x". The loop rescans from the start,
                // so a result that itself contains a $name( pattern is expanded again, and any
                // exception the parser throws reaches the caller.
                res = res.Remove(m.Index, fpExpandParser.CurPos);

                res = res.Insert(m.Index, replaceString);
            }
            #endregion
            return res;
        }
    }
}
