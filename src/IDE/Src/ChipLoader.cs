/*
 * Builds a Chip object from a per-chip XML configuration file under the application's startup
 * folder, and reads or writes single top-level settings in that same file. LoadChip works through
 * the document from top to bottom. It reads the required scalar nodes first, then the optional
 * sections: RAM blocks, configuration words and items, special function registers, call and return
 * instruction patterns, compiler setups, debugger setups, editor highlighting names and EEPROM.
 * Numeric fields go through int.TryParse, so text that does not parse becomes 0 rather than an
 * error, while a missing required node or attribute makes the load throw. GetProperty and
 * SetProperty reopen the file on every call and share no state with LoadChip.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DebugService;

namespace IDE.Src
{
    /// <summary>
    /// Has only static members that do work; the public constructor does nothing, and an instance
    /// carries no state.
    /// </summary>
    public class ChipLoader
    {
        public ChipLoader()
        {
        }
        /// <summary>
        /// Returns a fully populated Chip for the given name or throws. The order of steps matters:
        /// DebugChipID and StackLevel are read before the debugger section because debuggers and
        /// simulators fall back to them there. The name is used only to build the file path and to
        /// check against chip-name, so it must be a file name without the .chip extension.
        /// </summary>
        public static Chip LoadChip(string chipName)
        {
            // Receives each underscore-separated piece of a config item's offset attribute; it
            // sits at method scope so the foreach can write into it as an out target.
            int offsetValue;
            Chip chip = new Chip();

            // The path is the startup folder plus configuration\chips\ and the name with .chip
            // appended, so the name abc resolves to configuration\chips\abc.chip there.
            // GetProperty and SetProperty build the same path, so all three must change together.
            string fileName = System.Windows.Forms.Application.StartupPath + string.Format("\\configuration\\chips\\{0}.chip", chipName);
            // Checked before loading so that an unsupported chip raises an exception whose message
            // names the chip, instead of the file error Load would give.
            if (!System.IO.File.Exists(fileName))
            {
                throw(new Exception(string.Format("该版本不支持芯片[{0}]", chipName)));
            }

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, DTDs and external entities referenced from the file are not
            // fetched; only the file's own content is parsed.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(fileName);

            string str = null;

            // Shared out target for every int.TryParse below. A failed parse writes 0 into it, so
            // no value carries over from one field to the next.
            int i = 0;

            // chip-name is required. Comparing lower-cased forms lets ABC in the file match a
            // request for abc, and a mismatch between the file name and the declared name stops
            // the load.
            str = xmlDoc.SelectSingleNode("/chip/chip-name").InnerText;
            if (chipName.ToLower() != str.ToLower())
            {
                throw (new Exception(string.Format("芯片{0}的配置项错误:ERROR:{1}", chipName, "chip-name")));
            }
            // Stored upper-cased whatever the case used in the file or in the argument.
            chip.Name = str.ToUpper();

            str = xmlDoc.SelectSingleNode("/chip/chip-id").InnerText;
            // chip-id is hex without a prefix: 1A gives 26. NumberStyles.HexNumber does not accept
            // 0x, so 0x1A fails and stores 0.
            int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
            chip.ChipID = i;

            // chip-class-id is optional and decimal; when it is absent, ChipClassID is not touched
            // here.
            XmlNode objChipClassID = xmlDoc.SelectSingleNode("/chip/chip-class-id");
            if (objChipClassID != null)
            {
                str = objChipClassID.InnerText;
                int.TryParse(str, out i);
                chip.ChipClassID = i;
            }

            // Zeroed first so a chip without chip-id-debug still has a defined value; debuggers
            // with no id attribute copy this value later.
            chip.DebugChipID = 0;
            XmlNode debugIDNode = xmlDoc.SelectSingleNode("/chip/chip-id-debug");
            if(debugIDNode != null)
            {
                str = debugIDNode.InnerText;
                int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                chip.DebugChipID = i;
            }

            // chip-ver, ccs-file-ver and the size and count nodes that follow are required decimal
            // values; a missing node fails when InnerText is read.
            str = xmlDoc.SelectSingleNode("/chip/chip-ver").InnerText;
            int.TryParse(str, out i);
            chip.ChipVer = i;

            str = xmlDoc.SelectSingleNode("/chip/ccs-file-ver").InnerText;
            int.TryParse(str, out i);
            chip.CCSFileVer = i;

            XmlNode fileProtectNode = xmlDoc.SelectSingleNode("/chip/ccs-file-protect");
            if(fileProtectNode != null)
            {
                str = fileProtectNode.InnerText;
                // Only the text true, in any letter case, enables protection. Any other text, such
                // as 1 or yes, gives false.
                chip.CCSFileProtect = (str.ToLower() == "true" ? true : false);
            }

            str = xmlDoc.SelectSingleNode("/chip/ram-size").InnerText;
            int.TryParse(str, out i);
            chip.RamSize = i;

            str = xmlDoc.SelectSingleNode("/chip/otp-body-size").InnerText;
            int.TryParse(str, out i);
            chip.OtpBodySize = i;

            str = xmlDoc.SelectSingleNode("/chip/user-rom-size").InnerText;
            int.TryParse(str, out i);
            chip.UserRomSize = i;

            // reset-addr is hex. A value with the top bit set parses to a negative int, and the
            // unchecked cast (the C# default) restores the bit pattern: FFFFFFFF parses to -1 and
            // becomes 0xFFFFFFFF.
            str = xmlDoc.SelectSingleNode("/chip/reset-addr").InnerText;
            int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
            chip.ResetAddr = (UInt32)i;

            // Stored as given; it is not compared with the number of config-word elements read
            // later.
            str = xmlDoc.SelectSingleNode("/chip/config-word-count").InnerText;
            int.TryParse(str, out i);
            chip.ConfigCountInChip = i;

            // StackLevel also becomes the stack depth of any simulator whose own stack value
            // parses to 0 or less.
            str = xmlDoc.SelectSingleNode("/chip/stack-level").InnerText;
            int.TryParse(str, out i);
            chip.StackLevel = i;

            str = xmlDoc.SelectSingleNode("/chip/max-breakpoint").InnerText;
            int.TryParse(str, out i);
            chip.MaxBreakPoint = i;

            // description, asm-inc and clang-inc are required and copied as text without parsing.
            str = xmlDoc.SelectSingleNode("/chip/description").InnerText;
            chip.Description = str;
            str = xmlDoc.SelectSingleNode("/chip/asm-inc").InnerText;
            chip.AsmInc = str;
            str = xmlDoc.SelectSingleNode("/chip/clang-inc").InnerText;
            chip.CLangInc = str;

            // Optional section. Every child of rams is taken as one RAM block whatever its element
            // name, and each block needs a hex start-addr attribute and a decimal length
            // attribute.
            XmlNode rams = xmlDoc.SelectSingleNode("/chip/rams");
            if (rams != null)
            {
                for (int k = 0; k < rams.ChildNodes.Count; k++)
                {
                    XmlNode ram = rams.ChildNodes[k];
                    RamInfo ramInfo = new RamInfo();
                    // mode is optional and stored unchanged; without it RamInfo.Mode is not
                    // assigned here.
                    XmlAttribute attr = ram.Attributes["mode"];

                    if(attr != null)
                    {
                        ramInfo.Mode = attr.Value;
                    }

                    str = ram.Attributes["start-addr"].Value;
                    int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                    // The cast to UInt32 keeps the bit pattern, so a hex start above 7FFFFFFF
                    // survives the signed parse.
                    ramInfo.StartAddr = (UInt32)i;
                    str = ram.Attributes["length"].Value;
                    int.TryParse(str, out i);
                    ramInfo.Length = (UInt32)i;

                    for (int j = 0; j < ram.ChildNodes.Count; j++)
                    {
                        XmlNode ramSegment = ram.ChildNodes[j];
                        // Cleared for each segment; every optional attribute below is fetched
                        // again before use, so nothing carries over between segments.
                        attr = null;
                        // Only ram-segment children count; other child elements of a block are
                        // skipped.
                        if (ramSegment.Name.ToLower() == "ram-segment")
                        {
                            Ram ramItem = new Ram();

                            // start-addr is hex and size is decimal; both are required on every
                            // segment.
                            str = ramSegment.Attributes["start-addr"].Value;
                            int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture,out i);
                            ramItem.StartAddr = i;
                            str = ramSegment.Attributes["size"].Value;
                            int.TryParse(str, out i);
                            ramItem.Size = i;

                            // The address fallbacks form a chain: read falls back to start, write
                            // falls back to read, and value falls back to start. For example,
                            // start-addr 20 and read-addr 120 with no others give ReadStartAddr
                            // 0x120, WriteStartAddr 0x120 and ValueAddr 0x20.
                            attr = ramSegment.Attributes["read-addr"];
                            if(attr != null)
                            {
                                str = attr.Value;
                                int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                                ramItem.ReadStartAddr = i;
                            }
                            else
                            {
                                ramItem.ReadStartAddr = ramItem.StartAddr;
                            }

                            attr = ramSegment.Attributes["write-addr"];
                            if (attr != null)
                            {
                                str = attr.Value;
                                int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                                ramItem.WriteStartAddr = i;
                            }
                            else
                            {
                                // This falls back to the read address rather than the start, so a
                                // relocated read window also applies to writes unless write-addr
                                // overrides it.
                                ramItem.WriteStartAddr = ramItem.ReadStartAddr;
                            }

                            attr = ramSegment.Attributes["value-addr"];
                            if (attr != null)
                            {
                                str = attr.Value;
                                int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                                ramItem.ValueAddr = i;
                            }
                            else
                            {
                                // The value address ignores read-addr and falls back straight to
                                // start-addr.
                                ramItem.ValueAddr = ramItem.StartAddr;
                            }

                            // The attribute name is read as visiable. When it is missing, the
                            // segment is visible; when it is present, only true in any case keeps
                            // it visible.
                            attr = ramSegment.Attributes["visiable"];
                            if(attr != null)
                            {
                                str = attr.Value;
                                ramItem.Visable = (str.ToLower() == "true" ? true : false);
                            }
                            else
                            {
                                ramItem.Visable = true;
                            }

                            // bank is decimal; a missing attribute gives 0, and so does
                            // unparseable text.
                            attr = ramSegment.Attributes["bank"];
                            if (attr != null)
                            {
                                str = attr.Value;
                                int.TryParse(str, out i);
                                ramItem.Bank = i;
                            }
                            else
                            {
                                ramItem.Bank = 0;
                            }

                            ramInfo.Rams.Add(ramItem);
                        }
                    }
                    // A block is added even when it has no ram-segment children.
                    chip.RamInfoList.Add(ramInfo);
                }
            }

            // Optional section. config-word and config-item children are handled in document
            // order, and other element names are ignored.
            XmlNode configs = xmlDoc.SelectSingleNode("/chip/configs");
            if (configs != null)
            {
                // Holds the index of the most recent config-word seen. A config-item without
                // config-index attaches to it, so items must follow their word; items that come
                // before any word get 0. For example, word index 2 followed by an item without
                // config-index gives that item ConfigIndex 2.
                int cfgIndex = 0;
                for (int k = 0; k < configs.ChildNodes.Count; k++)
                {
                    XmlNode xn = configs.ChildNodes[k];

                    if (xn.Name.ToLower() == "config-word")
                    {
                        ConfigWord configWord = new ConfigWord();

                        // index, or-value, and-value and mapto are all required. or-value and
                        // and-value are hex; index and mapto are decimal.
                        str = xn.Attributes["index"].Value;
                        int.TryParse(str, out i);
                        configWord.Index = i;
                        cfgIndex = i;

                        str = xn.Attributes["or-value"].Value;
                        int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                        configWord.OrValue = i;

                        str = xn.Attributes["and-value"].Value;
                        int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                        configWord.AndValue = i;

                        str = xn.Attributes["mapto"].Value;
                        int.TryParse(str, out i);
                        configWord.MapTo = i;

                        chip.ConfigWordList.Add(configWord);
                    }

                    if (xn.Name.ToLower() == "config-item")
                    {
                        XmlAttribute attr = null;
                        ConfigWordItem configItem = new ConfigWordItem();


                        // name, width, offset, default-value and enable are required on every
                        // config-item.
                        configItem.Name = xn.Attributes["name"].Value;

                        str = xn.Attributes["width"].Value;
                        int.TryParse(str, out i);
                        configItem.Width = i;

                        str = xn.Attributes["offset"].Value;

                        // Splitting on underscores lets one item cover several bit positions: 3_7
                        // gives Offset entries 3 and 7 in that order. A piece that does not parse
                        // adds 0, so 3__7 gives 3, 0 and 7.
                        string[] parts = str.Split('_');
                        foreach (string s in parts)
                        {
                            int.TryParse(s, out offsetValue);
                            configItem.Offset.Add(offsetValue);
                        }

                        // default-value sets both defaultValue and CurrentValue, so a freshly
                        // loaded item starts at its default.
                        str = xn.Attributes["default-value"].Value;
                        configItem.defaultValue = str;
                        configItem.CurrentValue = str;

                        str = xn.Attributes["enable"].Value;
                        configItem.Enable = (str.ToLower() == "true" ? true : false);

                        // An explicit config-index overrides the index inherited from the
                        // preceding config-word.
                        attr = xn.Attributes["config-index"];
                        if(attr != null)
                        {
                            str = attr.Value;
                            int.TryParse(str, out i);
                            configItem.ConfigIndex = i;
                        }
                        else
                        {
                            configItem.ConfigIndex = cfgIndex;
                        }

                        attr = xn.Attributes["save-to"];
                        if(attr != null)
                        {
                            configItem.SaveTo = attr.Value;
                        }

                        // value-type is stored as text and is int when absent.
                        attr = xn.Attributes["value-type"];
                        if(attr != null)
                        {
                            configItem.ValueType = attr.Value;
                        }
                        else
                        {
                            configItem.ValueType = "int";
                        }

                        attr = xn.Attributes["record-id"];
                        if(attr != null)
                        {
                            configItem.RecordID = attr.Value;
                        }
                        else
                        {
                            //默认用ID作为RecordID
                            configItem.RecordID = configItem.Name;
                        }

                        // Only config-item-value and description children are read; other names
                        // are skipped.
                        for (int j = 0; j < xn.ChildNodes.Count; j++)
                        {
                            XmlNode xn1 = xn.ChildNodes[j];

                            if (xn1.Name.ToLower() == "config-item-value")
                            {
                                ConfigWordItemValue cfgConfigValue = new ConfigWordItemValue();

                                cfgConfigValue.Name = xn1.Attributes["name"].Value;

                                str = xn1.Attributes["value"].Value;
                                cfgConfigValue.Value = str;

                                // The match uses exact, case-sensitive string equality with the
                                // default. If several values are equal, the last one wins; if none
                                // match, SelectedValueItem is not assigned here.
                                if (configItem.CurrentValue == cfgConfigValue.Value)
                                {
                                    configItem.SelectedValueItem = cfgConfigValue;
                                }

                                // The element's text becomes the notice shown for this choice.
                                cfgConfigValue.Notice = xn1.InnerText;

                                // ccs-addr is optional and decimal. When it is present, ccs-value
                                // is required too. The record takes its name from the item's
                                // RecordID, so items sharing a record-id produce records with the
                                // same name.
                                attr = xn1.Attributes["ccs-addr"];
                                if(attr != null)
                                {
                                    str = attr.Value;
                                    int.TryParse(str, out i);
                                    cfgConfigValue.CcsRd = new CcsRecordItem();
                                    cfgConfigValue.CcsRd.Addr = (UInt32)i;
                                    cfgConfigValue.CcsRd.Name = configItem.RecordID;
                                    cfgConfigValue.CcsRd.Destination = "ccs";

                                    int.TryParse(xn1.Attributes["ccs-value"].Value, out i);
                                    cfgConfigValue.CcsRd.Value = i;
                                }

                                configItem.ConfigValueList.Add(cfgConfigValue);
                            }
                            else if (xn1.Name.ToLower() == "description")
                            {
                                // If several description children exist, the last one wins.
                                configItem.Description = xn1.InnerText;
                            }
                        }
                        chip.ConfigItemList.Add(configItem);
                    }
                }           
            }







            // Optional section with three levels: each child of sfrs is a group with an optional
            // mode, each child of a group is a register, and each child of a register is a bit. No
            // element names are checked at any level, so every child is read as an entry of its
            // level.
            XmlNode sfrs = xmlDoc.SelectSingleNode("/chip/sfrs");

            if (sfrs != null)
            {
                for (int k = 0; k < sfrs.ChildNodes.Count; k++)
                {
                    XmlNode sfr = sfrs.ChildNodes[k];

                    SfrInfo sfrInfo = new SfrInfo();
                    XmlAttribute attr = sfr.Attributes["mode"];

                    if (attr != null)
                    {
                        sfrInfo.Mode = attr.Value;
                    }


                    for (int j = 0; j < sfr.ChildNodes.Count; j++)
                    {
                        attr = null;

                        XmlNode x1 = sfr.ChildNodes[j];
                        Sfr item = new Sfr();

                        // Each register needs a name and a hex addr.
                        item.Name = x1.Attributes["name"].Value;
                        
                         str = x1.Attributes["addr"].Value;
                         int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                        item.Addr = i;

                        // The same fallback chain as for RAM segments applies: read falls back to
                        // addr, write falls back to read, and value falls back to addr.
                        attr = x1.Attributes["read-addr"];
                        if(attr != null)
                        {
                            str = attr.Value;
                            int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                            item.ReadAddr = i;
                        }
                        else
                        {
                            item.ReadAddr = item.Addr;
                        }

                        attr = x1.Attributes["write-addr"];
                        if (attr != null)
                        {
                            str = attr.Value;
                            int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                            item.WriteAddr = i;
                        }
                        else
                        {
                            item.WriteAddr = item.ReadAddr;
                        }

                        attr = x1.Attributes["value-addr"];
                        if(attr != null)
                        {
                            str = attr.Value;
                            int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                            item.ValueAddr = i;
                        }
                        else
                        {
                            item.ValueAddr = item.Addr;
                        }

                        // A missing addr-visiable means visible; when present, only true in any
                        // case keeps the register visible.
                        attr = x1.Attributes["addr-visiable"];
                        if (attr != null)
                        {
                            item.AddrVisable = attr.Value.ToLower() == "true" ? true : false;
                        }
                        else
                        {
                            item.AddrVisable = true;
                        }

                        // bank is decimal; both a missing attribute and unparseable text give 0.
                        attr = x1.Attributes["bank"];
                        if(attr != null)
                        {
                            str = attr.Value;
                            int.TryParse(str, out i);
                            item.Bank = i;
                        }
                        else
                        {
                            item.Bank = 0;
                        }


                        // Each bit needs a name; the rest of its data comes from its offset or
                        // position and from the parent register.
                        for (int xj = 0; xj < x1.ChildNodes.Count; xj++)
                        {
                            Sfr xsfr = new Sfr();
                            XmlNode xn = x1.ChildNodes[xj];
                            xsfr.Name = xn.Attributes["name"].Value;

                            // offset is decimal. Without it, the bit's position among the
                            // register's children is used, so three bits with no offset get 0, 1
                            // and 2.
                            attr = xn.Attributes["offset"];
                            if(attr != null)
                            {
                                str = attr.Value;
                                int.TryParse(str, out i);
                                xsfr.Addr = i;
                            }
                            else
                            {
                                xsfr.Addr = xj;
                            }

                            // Bits copy the register's read, write and value addresses, its
                            // visibility and its bank; a bit's Addr holds its bit offset, not a
                            // memory address.
                            xsfr.ReadAddr = item.ReadAddr;
                            xsfr.WriteAddr = item.WriteAddr;
                            xsfr.ValueAddr = item.ValueAddr;

                            xsfr.AddrVisable = item.AddrVisable;
                            
                            xsfr.Bank = item.Bank;

                            item.Bits.Add(xsfr);
                        }//end for xj
                        sfrInfo.Sfrs.Add(item);
                    }//end for j
                    chip.SfrInfoList.Add(sfrInfo);
                }//end for k

            }


            // Optional section. Only inst elements whose name is call or return, in any case, are
            // kept, and their value and mask-value attributes are hex and required. Every inst
            // element still needs a name, since the name is read before it is compared.
            XmlNode insts = xmlDoc.SelectSingleNode("/chip/insts");
            if(insts != null)
            {
                for (int k = 0; k < insts.ChildNodes.Count; k++)
                {
                    XmlNode inst = insts.ChildNodes[k];
                    if(inst.Name.ToLower() == "inst")
                    {
                        string strName = inst.Attributes["name"].Value;

                        if (strName.ToLower() == "call")
                        {
                            InstItem instItem = new InstItem();
                            str = inst.Attributes["value"].Value;
                            int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                            instItem.Value = i;

                            str = inst.Attributes["mask-value"].Value;
                            int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                            instItem.MaskValue = i;
                            chip.CallInsts.Add(instItem);
                        }
                        else if (strName.ToLower() == "return")
                        {
                            InstItem instItem = new InstItem();
                            str = inst.Attributes["value"].Value;
                            int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                            instItem.Value = i;
                            str = inst.Attributes["mask-value"].Value;
                            int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                            instItem.MaskValue = i;
                            chip.ReturnInsts.Add(instItem);
                        }
                    }
                }
            }


            // Optional section. Each child yields one CompilerInfo, and compiler elements also
            // fill in compiler items.
            XmlNode compilers = xmlDoc.SelectSingleNode("/chip/compilers");
            if (compilers != null)
            {
                for (int k = 0; k < compilers.ChildNodes.Count; k++)
                {
                    XmlNode compiler = compilers.ChildNodes[k];
                    CompilerInfo compilerInfo = new CompilerInfo();
                    XmlAttribute attr = null;
                    // mode is read before the element name is checked. It is split on commas and
                    // lower-cased without trimming, so ASM,C gives asm and c, but asm, c gives asm
                    // and a c with a leading space.
                    attr = compiler.Attributes["mode"];
                    if(attr != null)
                    {
                        string[] modes = attr.Value.Split(new char[] { ','});
                        for (int j = 0; j < modes.Length; j++)
                        {
                            compilerInfo.Mode.Add(modes[j].ToLower());
                        }
                    }

                    // Only compiler elements supply compiler-item children; other children keep an
                    // empty item list.
                    if (compiler.Name.ToLower() == "compiler")
                    {
                        for (int j = 0; j < compiler.ChildNodes.Count; j++)
                        {
                            XmlNode xc = compiler.ChildNodes[j];
                            if (xc.Name.ToLower() == "compiler-item")
                            {
                                CompilerItemInfo compilerItem = new CompilerItemInfo();
                                // type, name and command-path are required on each compiler-item.
                                compilerItem.Type = xc.Attributes["type"].Value;
                                compilerItem.Name = xc.Attributes["name"].Value;
                                compilerItem.CommandPath = xc.Attributes["command-path"].Value;

                                // When out-type is missing, the else branch assigns the same value
                                // CompilerItemInfo's constructor already set.
                                attr = xc.Attributes["out-type"];
                                if(attr != null)
                                {
                                    compilerItem.OutType = attr.Value;
                                }
                                else
                                {//默认输出CCS文件
                                    compilerItem.OutType = "ccs";
                                }

                                // If several option children exist, the last one wins. The two
                                // action sections append action-item elements in document order,
                                // which becomes the order of each list.
                                for (int xj = 0; xj < xc.ChildNodes.Count; xj++)
                                {
                                    XmlNode xn = xc.ChildNodes[xj];
                                    if (xn.Name.ToLower() == "option")
                                    {
                                        compilerItem.Option = xn.InnerText;
                                    }
                                    else if (xn.Name.ToLower() == "action-before-compile")
                                    {
                                        for (int xi = 0; xi < xn.ChildNodes.Count; xi++)
                                        {
                                            XmlNode xi_n = xn.ChildNodes[xi];
                                            if (xi_n.Name.ToLower() == "action-item")
                                            {
                                                IdeAction ideAction = new IdeAction();
                                                ideAction.Name = xi_n.Attributes["name"].Value;
                                                ideAction.CommandPath = xi_n.Attributes["command-path"].Value;
                                                // ignore-error is optional; when absent, IgnoreErr
                                                // keeps IdeAction's own default, and when present
                                                // only true in any case sets it.
                                                attr = xi_n.Attributes["ignore-error"];
                                                if(attr != null)
                                                {
                                                    ideAction.IgnoreErr = attr.Value.ToLower() == "true" ? true : false;
                                                }
                                                // The action-item's text becomes its option string.
                                                ideAction.Option = xi_n.InnerText;
                                                compilerItem.ActionBeforeList.Add(ideAction);
                                            }
                                        }
                                    }
                                    else if (xn.Name.ToLower() == "action-after-compile")
                                    {
                                        for (int xi = 0; xi < xn.ChildNodes.Count; xi++)
                                        {
                                            XmlNode xi_n = xn.ChildNodes[xi];
                                            if (xi_n.Name.ToLower() == "action-item")
                                            {
                                                IdeAction ideAction = new IdeAction();
                                                ideAction.Name = xi_n.Attributes["name"].Value;
                                                ideAction.CommandPath = xi_n.Attributes["command-path"].Value;
                                                attr = xi_n.Attributes["ignore-error"];
                                                if (attr != null)
                                                {
                                                    ideAction.IgnoreErr = attr.Value.ToLower() == "true" ? true : false;
                                                }
                                                ideAction.Option = xi_n.InnerText;
                                                compilerItem.ActionAfterList.Add(ideAction);
                                            }
                                        }
                                    }
                                }
                                compilerInfo.CompilerItemInfoList.Add(compilerItem);
                            }                            
                        }
                    }
                    // Added for every child of compilers, including children that are not compiler
                    // elements, which then contribute only their mode list.
                    chip.CompilerInfoList.Add(compilerInfo);                    
                }
            }



            //仿真配置信息
            XmlNode debugers = xmlDoc.SelectSingleNode("/chip/debugers");
            // Optional section. Only debuger children are filled and added.
            if (debugers != null)
            {
                for (int k = 0; k < debugers.ChildNodes.Count; k++)
                {
                    XmlNode debuger = debugers.ChildNodes[k];
                     DebugerInfo debugerInfo = new DebugerInfo();
                    XmlAttribute attr = null;
                    // id is hex and optional; without it the debugger takes DebugChipID, which was
                    // read near the start.
                    attr = debuger.Attributes["id"];
                    if(attr != null)
                    {
                        str = attr.Value;
                        int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                        debugerInfo.ID = i;
                    }
                    else
                    {
                        debugerInfo.ID = chip.DebugChipID;
                    }

                    // Children with other names are built but not added, so their id is discarded.
                    if (debuger.Name.ToLower() == "debuger")
                    {
                        for (int j = 0; j < debuger.ChildNodes.Count; j++)
                        {                            
                            XmlNode xn = debuger.ChildNodes[j];
                            if (xn.Name.ToLower() == "device")
                            {
                                //一个设备的信息
                                DeviceInfo deviceInfo =  new DeviceInfo();
                                // Each device keeps a back reference to the debugger that holds
                                // it.
                                deviceInfo.Owner = debugerInfo;

                                // type and version are required decimal attributes on every
                                // device.
                                str = xn.Attributes["type"].Value;
                                int.TryParse(str, out i);
                                deviceInfo.Type = i;

                                str = xn.Attributes["version"].Value;
                                int.TryParse(str, out i);
                                deviceInfo.Version = i;

                                // firmeware-id is hex. A missing attribute gives -1 while
                                // unparseable text gives 0, so the two cases stay distinct.
                                attr = xn.Attributes["firmeware-id"];
                                if (attr != null)
                                {
                                    str = attr.Value;
                                    int.TryParse(str, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out i);
                                    deviceInfo.FirmewareID = i;
                                }
                                else
                                {
                                    deviceInfo.FirmewareID = -1;
                                }

                                for (int xj = 0; xj < xn.ChildNodes.Count; xj++)
                                {
                                    XmlNode xsimu = xn.ChildNodes[xj];
                                    if (xsimu.Name.ToLower() == "simulator")
                                    {
                                        //一个仿真器模拟类型的配置
                                        SimulatorInfo simulatorInfo = new SimulatorInfo();

                                        // type, version, code-first, config-item and
                                        // config-item-id are required on each simulator; the two
                                        // flags are true only for true in any case.
                                        str = xsimu.Attributes["type"].Value;
                                        int.TryParse(str, out i);
                                        simulatorInfo.Type = i;

                                        str = xsimu.Attributes["version"].Value;
                                        int.TryParse(str, out i);
                                        simulatorInfo.Version = i;

                                        str = xsimu.Attributes["code-first"].Value;
                                        simulatorInfo.CodeFirst = (str.ToLower() == "true" ? true : false);

                                        str = xsimu.Attributes["config-item"].Value;
                                        simulatorInfo.ConfigItem = (str.ToLower() == "true" ? true : false);

                                        str = xsimu.Attributes["config-item-id"].Value;
                                        int.TryParse(str, out i);
                                        simulatorInfo.ConfigItemId = i;

                                        // As on the device, a missing firmeware-id gives -1 and
                                        // unparseable text gives 0.
                                        attr = xsimu.Attributes["firmeware-id"];
                                        if (attr != null)
                                        {
                                            str = attr.Value;
                                            int.TryParse(str, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out i);
                                            simulatorInfo.FirmewareID = i;
                                        }
                                        else
                                        {
                                            simulatorInfo.FirmewareID = -1;
                                        }

                                        // Recognised child names are id (hex), stack (decimal),
                                        // config-fixed, ram-mode, sfr-mode, config-mode, pc-addr
                                        // and config-word-addr (hex); other children are ignored.
                                        for (int xk=0;xk<xsimu.ChildNodes.Count;xk++)
                                        {
                                            XmlNode xsimu_child = xsimu.ChildNodes[xk];
                                            if (xsimu_child.Name.ToLower() == "id")
                                            {
                                                int.TryParse(xsimu_child.InnerText, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out i);
                                                simulatorInfo.ID = i;
                                            }
                                            else if (xsimu_child.Name.ToLower() == "stack")
                                            {
                                                int.TryParse(xsimu_child.InnerText, out i);
                                                simulatorInfo.Stack = i;
                                            }
                                            else if (xsimu_child.Name.ToLower() == "config-fixed")
                                            {
                                                // Every child of config-fixed is read as one fixed
                                                // value with required decimal index, width, offset
                                                // and value attributes.
                                                System.Xml.XmlNodeList xconfigs = xsimu_child.ChildNodes;
                                                for (int xi = 0; xi < xconfigs.Count; xi++)
                                                {
                                                    ConfigFixedValue cfgValue = new ConfigFixedValue();
                                                    System.Xml.XmlNode xnode = xconfigs[xi];

                                                    str = xnode.Attributes["index"].Value;
                                                    int.TryParse(str, out i);
                                                    cfgValue.index = i;

                                                    str = xnode.Attributes["width"].Value;
                                                    int.TryParse(str, out i);
                                                    cfgValue.width = i;

                                                    str = xnode.Attributes["offset"].Value;
                                                    int.TryParse(str, out i);
                                                    cfgValue.offset = i;

                                                    str = xnode.Attributes["value"].Value;
                                                    int.TryParse(str, out i);
                                                    cfgValue.value = i;

                                                    simulatorInfo.ConfigFixedValueList.Add(cfgValue);
                                                }
                                            }
                                            else if (xsimu_child.Name.ToLower() == "ram-mode")
                                            {
                                                simulatorInfo.RamMode = xsimu_child.InnerText;
                                            }
                                            else if (xsimu_child.Name.ToLower() == "sfr-mode")
                                            {
                                                simulatorInfo.SfrMode = xsimu_child.InnerText;
                                            }
                                            else if (xsimu_child.Name.ToLower() == "config-mode")
                                            {
                                                simulatorInfo.ConfigMode = xsimu_child.InnerText;
                                            }
                                            else if (xsimu_child.Name.ToLower() == "pc-addr")
                                            {
                                                // pcl and pch are required hex attributes of
                                                // pc-addr.
                                                str = xsimu_child.Attributes["pcl"].Value;
                                                int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                                                simulatorInfo.PCL = (UInt32)i;

                                                str = xsimu_child.Attributes["pch"].Value;
                                                int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                                                simulatorInfo.PCH = (UInt32)i;
                                            }
                                            else if (xsimu_child.Name.ToLower() == "config-word-addr")
                                            {
                                                str = xsimu_child.InnerText;
                                                int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                                                simulatorInfo.ConfigWordAddr = i;
                                            }
                                        }

                                        // A stack that parsed to 0 or less, such as the text 0 or
                                        // x, takes the chip's StackLevel.
                                        if(simulatorInfo.Stack <= 0)
                                        {//没有定义,使用生成文件的堆栈层级
                                            simulatorInfo.Stack = chip.StackLevel;
                                        }

                                        // An id of 0 or less takes the debugger's ID, which may
                                        // itself come from DebugChipID. Hex FFFFFFFF parses to -1
                                        // and so also falls back.
                                        if (simulatorInfo.ID <= 0)
                                        {
                                            simulatorInfo.ID = debugerInfo.ID;
                                        }

                                        deviceInfo.SimulatorList.Add(simulatorInfo);
                                    }
                                }

                                debugerInfo.DebugDeviceList.Add(deviceInfo);
                            }
                            else if (xn.Name.ToLower() == "debuger-asm")
                            {
                                // debuger-asm and debuger-c are stored as text, and the last one
                                // of each name wins.
                                debugerInfo.DebugerAsm = xn.InnerText;
                            }
                            else if (xn.Name.ToLower() == "debuger-c")
                            {
                                debugerInfo.DebugerC = xn.InnerText;
                            }
                            else if (xn.Name.ToLower() == "action-before-debug-start")
                            {
                                // action-before-debug-start and action-after-debug-start read
                                // action-item children exactly as the compiler action sections do.
                                for (int xj = 0; xj < xn.ChildNodes.Count; xj++)
                                {
                                    XmlNode xi_n = xn.ChildNodes[xj];
                                    if (xi_n.Name.ToLower() == "action-item")
                                    {
                                        IdeAction ideAction = new IdeAction();
                                        ideAction.Name = xi_n.Attributes["name"].Value;
                                        ideAction.CommandPath = xi_n.Attributes["command-path"].Value;
                                        attr = xi_n.Attributes["ignore-error"];
                                        if (attr != null)
                                        {
                                            ideAction.IgnoreErr = attr.Value.ToLower() == "true" ? true : false;
                                        }
                                        ideAction.Option = xi_n.InnerText;
                                        debugerInfo.ActionBeforeList.Add(ideAction);
                                    }
                                }
                            }
                            else if (xn.Name.ToLower() == "action-after-debug-start")
                            {
                                for (int xj = 0; xj < xn.ChildNodes.Count; xj++)
                                {
                                    XmlNode xi_n = xn.ChildNodes[xj];
                                    if (xi_n.Name.ToLower() == "action-item")
                                    {
                                        IdeAction ideAction = new IdeAction();
                                        ideAction.Name = xi_n.Attributes["name"].Value;
                                        ideAction.CommandPath = xi_n.Attributes["command-path"].Value;
                                        attr = xi_n.Attributes["ignore-error"];
                                        if (attr != null)
                                        {
                                            ideAction.IgnoreErr = attr.Value.ToLower() == "true" ? true : false;
                                        }
                                        ideAction.Option = xi_n.InnerText;
                                        debugerInfo.ActionAfterList.Add(ideAction);
                                    }
                                }
                            }

                        }
                        // Added only for debuger elements, once all of their children have been
                        // read.
                        chip.DebugerInfoList.Add(debugerInfo);
                    }
                }
            }//end debugers





            // editor-language with c-lang and asm-lang, each carrying a name attribute, is
            // required. It is read after all the optional sections, so a file without it fails
            // only after everything else has parsed.
            chip.CHighLightName = xmlDoc.SelectSingleNode("/chip/editor-language/c-lang").Attributes["name"].Value;
            chip.AsmHighLightName = xmlDoc.SelectSingleNode("/chip/editor-language/asm-lang").Attributes["name"].Value;


            // Optional section. size is decimal, while addr and update-addr are hex, and
            // update-addr goes into ValueAddr. Other children are ignored, and chip.EEPROM is
            // assigned only when the section exists.
            XmlNode eepromNode = xmlDoc.SelectSingleNode("/chip/eeprom");
            if(eepromNode != null)
            {
                EEPROMInfo eepromInfo = new EEPROMInfo();
                for (int k = 0; k < eepromNode.ChildNodes.Count; k++)
                {
                    XmlNode xn = eepromNode.ChildNodes[k];
                    if (xn.Name.ToLower() == "size")
                    {
                        str = xn.InnerText;
                        int.TryParse(str, out i);
                        eepromInfo.Size = i;
                    }
                    else if (xn.Name.ToLower() == "addr")
                    {
                        str = xn.InnerText;
                        int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                        eepromInfo.StartAddr = i;
                    }
                    else if (xn.Name.ToLower() == "update-addr")
                    {
                        str = xn.InnerText;
                        int.TryParse(str, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                        eepromInfo.ValueAddr = i;
                    }
                }
                chip.EEPROM = eepromInfo;
            }


            return chip;
        }

        /// <summary>
        /// Returns the text of /chip/ followed by propertyName. The name is inserted into an XPath,
        /// so it may also name a nested node such as a/b. There is no existence check, so a missing
        /// file makes Load throw. An absent node returns an empty string, which looks the same as a
        /// node with no text.
        /// </summary>
        public static string GetProperty(string chipName,string propertyName)
        {
            string fileName = System.Windows.Forms.Application.StartupPath + string.Format("\\configuration\\chips\\{0}.chip", chipName);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(fileName);

            XmlNode propertyNode = xmlDoc.SelectSingleNode(string.Format("/chip/{0}",propertyName));
            if(propertyNode != null)
            {
                // Every lookup is logged with its result, whether the node is found or not.
                IDEGlobal.DebugOutput("chip_settings : Get Node [" + propertyName + "] Value [" + propertyNode.InnerText + "]");
                return propertyNode.InnerText;
            }

            IDEGlobal.DebugOutput("chip_settings : Node [" + propertyName + "] is null");
            return "";
        }

        /// <summary>
        /// Writes propertyValue as the text of /chip/ followed by propertyName and saves the file
        /// at once, so the next LoadChip or GetProperty sees the change. Setting InnerText replaces
        /// any child elements of the node with a single text node.
        /// </summary>
        public static void SetProperty(string chipName, string propertyName, string propertyValue)
        {
            string fileName = System.Windows.Forms.Application.StartupPath + string.Format("\\configuration\\chips\\{0}.chip", chipName);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(fileName);

            XmlNode propertyNode = xmlDoc.SelectSingleNode(string.Format("/chip/{0}", propertyName));
            // A missing node is created as the last child of the root. Creating it requires
            // propertyName to be a plain element name; a path containing a slash can find an
            // existing node but cannot be created.
            if (propertyNode == null)
            {
                XmlNode newNode = xmlDoc.CreateElement(string.Format("{0}",propertyName));
                // The relative path chip, evaluated from the document, selects the root element.
                XmlNode root = xmlDoc.SelectSingleNode("chip");
                root.InsertAfter(newNode, root.LastChild);
                propertyNode = newNode;
            }
            propertyNode.InnerText = propertyValue;
            // Save rewrites the whole file from the in-memory document.
            xmlDoc.Save(fileName);

            IDEGlobal.DebugOutput("chip_settings : Set Node [" + propertyName + "] Value [" + propertyValue + "]");
        }



    }
}
