/*
 * Data holders for compiler setups as filled by ChipLoader. A CompilerInfo carries the lower-cased
 * modes it applies to and its compiler items, and each CompilerItemInfo holds one tool's type,
 * name, command path, options, output type and the actions run before and after it. Both classes
 * override ToString to produce a multi-line dump, and the outer dump appends each item's dump in
 * list order.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace IDE.Src
{
    public class CompilerInfo
    {
        public List<string> Mode
        {
            get;
            set;
        }
        public List<CompilerItemInfo> CompilerItemInfoList //a compiler
        {
            get;
            // Created once in the constructor, after which only its contents change; Mode, by
            // contrast, can be replaced from outside.
            private set;
        }
        public CompilerInfo()
        {
            this.Mode = new List<string>();
            this.CompilerItemInfoList = new List<CompilerItemInfo>();
        }
        public override string ToString()
        {
            // Each mode is followed by a space, so asm and c print as Mode:asm c with a trailing
            // space before the newline.
            string str_mode = "";
            for (int i = 0; i < this.Mode.Count; i++)
            {
                str_mode += this.Mode[i] + " ";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("Mode:{0}\n", str_mode));
            sb.Append("Compilers Info:\n");
            for (int i = 0; i < this.CompilerItemInfoList.Count; i++)
            {
                sb.Append(this.CompilerItemInfoList[i]);
            }
            return sb.ToString();
        }
    }

    public class CompilerItemInfo
    {
        public string Type { get; set; }
        public string Name { get; set; }
        public string OutType { get; set; }
        public string CommandPath { get; set; }
        public string Option { get; set; }
        public List<IdeAction> ActionBeforeList { get; private set; }
        public List<IdeAction> ActionAfterList { get; private set; }
        public CompilerItemInfo()
        {
            // Starts as ccs, and ChipLoader overwrites it from out-type when that attribute is
            // given. ToString does not print it.
            this.OutType = "ccs";
            this.ActionBeforeList = new List<IdeAction>();
            this.ActionAfterList = new List<IdeAction>();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Compiler Item Info:\n");
            sb.Append(string.Format("Type:{0} Name:{1} CommandPath:{2} Option:{3}\n", this.Type, this.Name, this.CommandPath, this.Option));
            sb.Append("Action Before Compile:\n");
            for (int i = 0; i < this.ActionBeforeList.Count; i++)
            {
                sb.Append(this.ActionBeforeList[i]);
            }
            sb.Append("Action After Compile:\n");
            for (int i = 0; i < this.ActionAfterList.Count; i++)
            {
                sb.Append(this.ActionAfterList[i]);
            }
            return sb.ToString();
        }
    }
}
