/*
 * Describes a microcontroller as read from a chip file and derives build and debug objects from
 * that description. Default configuration words are built bit by bit from each item's default
 * value and offsets, then masked by the chip's config-word and/or values. GetCompiler and
 * GetDebugDevice search the compiler and debugger tables for the first matching entry. GetDebuger
 * must be given a device from GetDebugDevice; it picks a debugger class by name, records the
 * owning debugger info as current, and installs a read list covering every RAM and SFR address
 * plus the EEPROM when the setting enables it.
 */
using System;
using System.Collections.Generic;
using DebugService;

namespace IDE.Src
{
    /// <summary>
    /// 芯片信息,由ChipLoader从configuration\chips下的芯片文件读取;
    /// 并按芯片的配置给出编译器,调试设备和调试器
    /// </summary>
    public class Chip
    {
        #region 芯片属性
        public string Name { get; set; }
        public string Description { get; set; }
        public int ChipID { get; set; }
        public int ChipClassID { get; set; }
        public int DebugChipID { get; set; }
        public int ChipVer { get; set; }
        public int CCSFileVer { get; set; }
        public bool CCSFileProtect { get; set; }
        public int RamSize { get; set; }
        public int OtpBodySize { get; set; }
        public int UserRomSize { get; set; }
        public uint ResetAddr { get; set; }
        public int ConfigCountInChip { get; set; }
        public int StackLevel { get; set; }
        public int MaxBreakPoint { get; set; }
        public string AsmInc { get; set; }
        public string CLangInc { get; set; }
        public string CHighLightName { get; set; }
        public string AsmHighLightName { get; set; }
        public EEPROMInfo EEPROM { get; set; }

        public List<RamInfo> RamInfoList { get; private set; }
        public List<SfrInfo> SfrInfoList { get; private set; }
        public List<ConfigWord> ConfigWordList { get; private set; }
        public List<ConfigWordItem> ConfigItemList { get; private set; }
        public List<InstItem> CallInsts { get; private set; }
        public List<InstItem> ReturnInsts { get; private set; }
        public List<CompilerInfo> CompilerInfoList { get; private set; }
        public List<DebugerInfo> DebugerInfoList { get; private set; }

        /// <summary>
        /// 当前调试使用的调试器信息,由GetDebuger设置
        /// </summary>
        public DebugerInfo CurDebugerInfo { get; private set; }

        /// <summary>
        /// RAM起始地址:第一块RAM的起始地址,没有RAM时为0
        /// </summary>
        public int RamStartAddr
        {
            get
            {
                // Takes the first block in list order, so with several RAM blocks the result
                // depends on how the chip file lists them.
                return RamInfoList.Count > 0 ? (int)RamInfoList[0].StartAddr : 0;
            }
        }

        /// <summary>
        /// 由各配置项的默认值组成的配置字(ConfigCountInChip个),再按config-word的or-value和and-value修正
        /// </summary>
        public uint[] DefaultConfigWord
        {
            get
            {
                // One all-zero word per configuration slot, so any bit no item sets stays clear
                // until the and/or pass.
                uint[] words = new uint[ConfigCountInChip];
                foreach (ConfigWordItem item in ConfigItemList)
                {
                    uint value = 0;
                    // An item is skipped when its index is out of range, it has no offsets, or its
                    // default is not a plain decimal unsigned number (for example 0x3 fails to
                    // parse).
                    if (item.ConfigIndex < 0 || item.ConfigIndex >= words.Length || item.Offset.Count == 0 || !uint.TryParse(item.defaultValue, out value))
                    {
                        continue;
                    }
                    // Each set bit of the default goes to its own position: default 5 (binary 101)
                    // with the single offset 4 and width 3 sets bits 4 and 6.
                    for (int b = 0; b < item.Width; b++)
                    {
                        int pos = GetConfigBitPosition(item, b);
                        if (pos >= 0 && ((value >> b) & 1) != 0)
                        {
                            // OR accumulates, so items that share a word each add their bits
                            // without clearing the bits of others.
                            words[item.ConfigIndex] |= (uint)1 << pos;
                        }
                    }
                }
                // The chip's fixed masks are applied last, so they override any item default.
                ApplyConfigWords(words);
                return words;
            }
        }

        /// <summary>
        /// 配置项第b位在配置字中的位置: 一个偏移时从偏移开始连续存放,多个偏移时第b位在第b个偏移处;没有时为-1
        /// </summary>
        public static int GetConfigBitPosition(ConfigWordItem item, int b)
        {
            if (item.Offset.Count == 0)
            {
                return -1;
            }
            if (item.Offset.Count == 1)
            {
                // Contiguous layout: offset 8 and bit 2 give position 10.
                return item.Offset[0] + b;
            }
            // Scattered layout: with offsets {1,5,9}, bit 1 maps to 5, while bit 3 has no slot and
            // returns -1, which DefaultConfigWord skips.
            return (b < item.Offset.Count) ? item.Offset[b] : -1;
        }

        /// <summary>
        /// 按芯片的config-word修正配置字: (word &amp; AndValue) | OrValue
        /// </summary>
        public void ApplyConfigWords(uint[] words)
        {
            foreach (ConfigWord cw in ConfigWordList)
            {
                if (cw.Index >= 0 && cw.Index < words.Length)
                {
                    // AND clears bits first, then OR forces bits on: word 0xFF with AndValue 0x0F
                    // and OrValue 0x30 becomes 0x3F. Entries whose index lies outside the array
                    // are ignored.
                    words[cw.Index] = (words[cw.Index] & (uint)cw.AndValue) | (uint)cw.OrValue;
                }
            }
        }
        #endregion

        public Chip()
        {
            RamInfoList = new List<RamInfo>();
            SfrInfoList = new List<SfrInfo>();
            ConfigWordList = new List<ConfigWord>();
            ConfigItemList = new List<ConfigWordItem>();
            CallInsts = new List<InstItem>();
            ReturnInsts = new List<InstItem>();
            CompilerInfoList = new List<CompilerInfo>();
            DebugerInfoList = new List<DebugerInfo>();
        }

        #region 编译器
        /// <summary>
        /// 查找模式包含configuration,类型为languageType,输出为outType的编译项;没有时返回null
        /// </summary>
        public AbstractCompiler GetCompiler(string languageType, string configuration, string outType)
        {
            // The lowered name is searched as a substring of info.Mode, so Mode has to hold
            // lower-case names; a null configuration becomes the empty string, which every Mode
            // contains.
            string mode = (configuration ?? "").ToLower();
            foreach (CompilerInfo info in CompilerInfoList)
            {
                if (!info.Mode.Contains(mode))
                {
                    continue;
                }
                foreach (CompilerItemInfo item in info.CompilerItemInfoList)
                {
                    // Language and output type compare case-insensitively, and the first matching
                    // item across all compiler entries wins.
                    if (string.Compare(item.Type, languageType, true) == 0 && string.Compare(item.OutType, outType, true) == 0)
                    {
                        // Every match yields a CompilerPicc; results differ only in the item info
                        // attached.
                        CompilerPicc compiler = new CompilerPicc();
                        compiler.CurCompilerItemInfo = item;
                        return compiler;
                    }
                }
            }
            return null;
        }
        #endregion

        #region 调试
        /// <summary>
        /// 把芯片文件中类型和版本匹配的设备转换为DebugDevice;没有匹配的设备时返回null
        /// </summary>
        public DebugDevice GetDebugDevice(int deviceType, int deviceVersion)
        {
            foreach (DebugerInfo debugerInfo in DebugerInfoList)
            {
                foreach (DeviceInfo deviceInfo in debugerInfo.DebugDeviceList)
                {
                    // The first device whose type and version both match is used, so later
                    // duplicates are never reached.
                    if (deviceInfo.Type != deviceType || deviceInfo.Version != deviceVersion)
                    {
                        continue;
                    }
                    // Each call builds a new DebugDevice; DevInfo keeps the link back to the table
                    // entry so GetDebuger can reach the owning debugger.
                    DebugDevice device = new DebugDevice();
                    device.Type = deviceInfo.Type;
                    device.Version = deviceInfo.Version;
                    device.DevInfo = deviceInfo;
                    foreach (SimulatorInfo simInfo in deviceInfo.SimulatorList)
                    {
                        DebugSimulator sim = new DebugSimulator();
                        sim.Type = simInfo.Type;
                        sim.Version = simInfo.Version;
                        sim.Config = simInfo.ConfigItem;
                        sim.ConfigID = simInfo.ConfigItemId;
                        sim.CodeFirst = simInfo.CodeFirst;
                        // The fixed values are appended into the simulator's own list instead of
                        // reusing the table's list object.
                        sim.ConfigFixedValueList.AddRange(simInfo.ConfigFixedValueList);
                        sim.ID = simInfo.ID;
                        sim.Stack = simInfo.Stack;
                        sim.RamMode = simInfo.RamMode;
                        sim.SfrMode = simInfo.SfrMode;
                        sim.ConfigMode = simInfo.ConfigMode;
                        sim.PCL = simInfo.PCL;
                        sim.PCH = simInfo.PCH;
                        sim.ConfigWordAddr = simInfo.ConfigWordAddr;
                        device.SimulatorList.Add(sim);
                    }
                    return device;
                }
            }
            return null;
        }

        /// <summary>
        /// 按设备所属调试器的debuger-c/debuger-asm名字创建调试器:
        /// 名字含sn8c用DebugerSn8c,C语言名字含picc用DebugerPicc,汇编用DebugerAc0;都不符合时返回null
        /// </summary>
        public AbstractDebuger GetDebuger(string languageType, DebugDevice device)
        {
            // The device must carry DevInfo with an Owner, as built by GetDebugDevice, because the
            // debugger names are read from that owner.
            DebugerInfo info = device.DevInfo.Owner;
            bool isC = languageType.ToLower() == "c";
            // Picks the C or the assembly name; a missing name becomes empty, which matches none
            // of the branches below, so null is returned.
            string name = ((isC ? info.DebugerC : info.DebugerAsm) ?? "").ToLower();

            AbstractDebuger debuger = null;
            // Order matters: sn8c is checked first for both languages, C otherwise needs picc, and
            // for assembly any non-empty name falls back to DebugerAc0. For example, C with picc18
            // gives DebugerPicc, and assembly with xyz gives DebugerAc0.
            if (name.Contains("sn8c"))
            {
                debuger = new DebugerSn8c();
            }
            else if (isC && name.Contains("picc"))
            {
                debuger = new DebugerPicc();
            }
            else if (!isC && name != "")
            {
                debuger = new DebugerAc0();
            }
            if (debuger == null)
            {
                return null;
            }

            // Current info changes only after a debugger is created, so a failed lookup leaves the
            // previous selection in place.
            CurDebugerInfo = info;
            // Writes onto the DebugerInfo object held in DebugerInfoList, so the chosen simulator
            // is visible to anything else that holds that entry.
            CurDebugerInfo.ActiveSimulator = device.ActiveSimulator;

            // The read list is replaced on each call rather than merged.
            debuger.DebugerActuator.ReadDataCommandList = GetReadRamCommands();
            // EEPROM reads are added only when the chip has an EEPROM and the eeprom-enable
            // setting reads true in any letter case.
            if (EEPROM != null && AppSettingsLoader.GetProperty("eeprom-enable").ToLower() == "true")
            {
                AddEepromCommand(debuger.DebugerActuator.ReadDataCommandList);
            }
            return debuger;
        }

        /// <summary>
        /// 覆盖全部RAM分段和SFR地址的读RAM命令,连续地址合并,每条最多USB_DATA_LEN字节
        /// </summary>
        private List<UsbCommand> GetReadRamCommands()
        {
            // A sorted set drops duplicate addresses, such as an SFR that also lies inside a RAM
            // range. It also orders the addresses so that runs can be found in a single pass.
            SortedSet<int> addrs = new SortedSet<int>();
            foreach (RamInfo ramInfo in RamInfoList)
            {
                foreach (Ram ram in ramInfo.Rams)
                {
                    for (int i = 0; i < ram.Size; i++)
                    {
                        addrs.Add(ram.ReadStartAddr + i);
                    }
                }
            }
            foreach (SfrInfo sfrInfo in SfrInfoList)
            {
                foreach (Sfr sfr in sfrInfo.Sfrs)
                {
                    addrs.Add(sfr.ReadAddr);
                }
            }

            List<UsbCommand> list = new List<UsbCommand>();
            int start = -1;
            int len = 0;
            foreach (int addr in addrs)
            {
                // A run grows while the next address follows on and the command is not full;
                // addresses 0x20–0x22 and 0x30 give two commands, start 0x20 with length 3 and
                // start 0x30 with length 1.
                if (start >= 0 && addr == start + len && len < Commands.USB_DATA_LEN)
                {
                    len++;
                    continue;
                }
                // On a gap or a full command, the finished run is emitted and a new one starts at
                // this address; start is -1 only before the first address.
                if (start >= 0)
                {
                    list.Add(NewReadCommand(Commands.CMD_ID_READ_RAM, "读RAM", start, len));
                }
                start = addr;
                len = 1;
            }
            // Flushes the last run; with no RAM and no SFRs the list stays empty.
            if (start >= 0)
            {
                list.Add(NewReadCommand(Commands.CMD_ID_READ_RAM, "读RAM", start, len));
            }
            return list;
        }

        private static UsbCommand NewReadCommand(byte id, string name, int addr, int len)
        {
            UsbCommand cmd = new UsbCommand(0x01, id, name);
            // Address and length are packed low byte first into the first four data bytes, so
            // address 0x1234 with length 16 gives 34 12 10 00; only the low 16 bits of each are
            // sent.
            cmd.Dat[0] = (byte)(addr & 0xFF);
            cmd.Dat[1] = (byte)((addr >> 8) & 0xFF);
            cmd.Dat[2] = (byte)(len & 0xFF);
            cmd.Dat[3] = (byte)((len >> 8) & 0xFF);
            return cmd;
        }

        /// <summary>
        /// 在读数据命令列表中加入读EEPROM的命令(先去掉已有的)
        /// </summary>
        public void AddEepromCommand(List<UsbCommand> readDataCommandList)
        {
            // Existing EEPROM reads are removed first, so repeated calls do not duplicate them.
            DelEepromCommand(readDataCommandList);
            if (EEPROM == null)
            {
                return;
            }
            // The EEPROM is read in chunks of USB_DATA_LEN with a shorter last chunk; with a chunk
            // size of 64, 150 bytes give reads of 64, 64 and 22.
            for (int offset = 0; offset < EEPROM.Size; offset += Commands.USB_DATA_LEN)
            {
                int len = Math.Min(Commands.USB_DATA_LEN, EEPROM.Size - offset);
                readDataCommandList.Add(NewReadCommand(Commands.CMD_ID_READ_EE, "读EEPROM", EEPROM.StartAddr + offset, len));
            }
        }

        /// <summary>
        /// 从读数据命令列表中去掉读EEPROM的命令
        /// </summary>
        public void DelEepromCommand(List<UsbCommand> readDataCommandList)
        {
            // Matches on the command id only, so every command with the EEPROM read id is removed
            // whatever its address.
            readDataCommandList.RemoveAll(cmd => cmd.Id == Commands.CMD_ID_READ_EE);
        }

        public void DebugerActuator_OnProcessorState(object sender, ProcessorStateEventArgs e)
        {
            IDEGlobal.DebugOutput(string.Format("Processor state:{0}", e.Running ? "running" : "stopped"));
        }
        #endregion
    }
}
