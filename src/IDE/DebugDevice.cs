/*
 * Finds and connects the USB HID debug device, checks the connected device and simulator against a
 * chip's project settings, and offers firmware (bin) and FPGA (rbf) file updates. Every hardware
 * query goes through shared static command objects in Commands. A send fills that command's
 * ReadBuf, and later code reads specific bytes of it, so each read must follow the send it belongs
 * to. Static members hold the state of the connected hardware: type, version, current device, and
 * supported chip ids and versions. Instances describe a configured device and its simulators. The
 * update checks dereference CurrentDebugDevice.ActiveSimulator and
 * DebugSimulator.ConnSimulatorInfo, which SwitchToChip sets, so SwitchToChip must succeed before
 * either check runs.
 */
using System;
using System.Text.RegularExpressions;
using DebugService;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using IDE.Src.GUIs;
using RedirectDll;
using IDE.Src;

namespace IDE
{
    public class DebugDevice
    {
        /// <summary>
        /// Number of connection attempts in ConnectDevice; each failed attempt sleeps one second,
        /// so the sleeps alone can add up to about 15 seconds.
        /// </summary>
        private const int USB_MAX_RETRY = 15;
        public const uint PID = 0x57D1; //22353
        public const uint VID = 0x484;  //1156
        /// <summary>
        /// Size of the ids, vers and read buffers; GetAllChips fills only idCount[0] slots, and a
        /// byte count caps that at 255.
        /// </summary>
        public const int ID_MAX = 512;                                      //读取ID的最大数量
        /// <summary>
        /// Filled by the DLL call in GetAllChips; only byte 0 is read, as the number of chip
        /// entries.
        /// </summary>
        public static byte[] idCount = new byte[2];                         //设备支持的ID数量
        /// <summary>
        /// Parallel with ids: slot i of both arrays describes the same chip entry, and unused slots
        /// stay 0.
        /// </summary>
        public static uint[] vers = new uint[ID_MAX];                     //各个id的版本号
        /// <summary>
        /// Read by UpdateChips and CheckDeviceUpdateNewBin after GetAllChips refreshes it.
        /// </summary>
        public static uint[] ids = new uint[ID_MAX];                      //支持芯片的ID
        /// <summary>
        /// Simulators this device configuration accepts; FindDebugSimulator searches it by type and
        /// version.
        /// </summary>
        public List<DebugSimulator> SimulatorList { get; private set; }     //仿真器列表
        /// <summary>
        /// Set by SwitchToChip to the matching simulator; the update checks read its Config and
        /// ConfigID.
        /// </summary>
        public DebugSimulator ActiveSimulator { get; set; }              //激活可用仿真器
        public int Version { get; set; }                                    //设备版本
        public int Type { get; set; }                                       //设备类型
        public DeviceInfo DevInfo { get; set; }                            //设备信息
        public AbstractDebuger Debuger { get; set; }                        //调试接口

        /// <summary>
        /// Set from the latest type query, both in ConnectDevice and in SwitchToChip.
        /// </summary>
        public static int ConnDeviceType { get; set; }                       //当前连接设备类型
        public static int ConnDeviceVersion { get; set; }                    //当前连接设备的版本号
        /// <summary>
        /// Chosen by SwitchToChip from the chip's device settings and stays unset until that
        /// succeeds.
        /// </summary>
        public static DebugDevice CurrentDebugDevice { get; set; }           //当前激活设备信息

        public DebugDevice() {
            SimulatorList = new List<DebugSimulator>();
        }


        /// <summary>
        /// 获取连接的设备类型
        /// </summary>
        /// <returns></returns>
        public static int GetConnectedDeviceType(int chipID) {
            // The chip id goes in little-endian, low byte first: 0x1234 gives Dat[0]=0x34 and
            // Dat[1]=0x12.
            Commands.CmdReadDeviceType.Dat[0] = (byte)(chipID & 0xFF);
            Commands.CmdReadDeviceType.Dat[1] = (byte)((chipID >> 8) & 0xFF);
            Commands.CmdReadDeviceType.Dat[4] = 1;
            Commands.CmdReadDeviceType.SendForAck();
            // Assembles ReadBuf[5..8] as a little-endian value: bytes 0x34, 0x12, 0, 0 give
            // 0x1234. ReadBuf keeps the whole reply, which ConnectDevice and SwitchToChip inspect
            // after this returns.
            return ((((Commands.CmdReadDeviceType.ReadBuf[8] << 8) | Commands.CmdReadDeviceType.ReadBuf[7]) << 8) | Commands.CmdReadDeviceType.ReadBuf[6]) << 8 | Commands.CmdReadDeviceType.ReadBuf[5];
        }

        /// <summary>
        /// 获取连接的设备版本
        /// </summary>
        /// <returns></returns>
        public static int GetConnectedDeviceVer() {
            Commands.CmdReadDeviceVersion.SendForAck();
            // Uses the same little-endian layout of ReadBuf[5..8] as the type query.
            return ((((Commands.CmdReadDeviceVersion.ReadBuf[8] << 8) | Commands.CmdReadDeviceVersion.ReadBuf[7]) << 8) | Commands.CmdReadDeviceVersion.ReadBuf[6]) << 8 | Commands.CmdReadDeviceVersion.ReadBuf[5];
        }

        /// <summary>
        /// 在连接了设备的情况下获取设备序列号
        /// </summary>
        /// <returns></returns>
        public static byte[] GetConnectedDeviceSerialNumber() {
            int len = 0;
            byte[] rev = new byte[1];
            Commands.CmdReadDeviceSerial.SendForAck();
            // The serial number is fixed at 12 bytes, copied from ReadBuf[9] through ReadBuf[20].
            len = 12;
            rev = new byte[len];
            for (int i = 0; i < len; i++) {
                rev[i] = Commands.CmdReadDeviceSerial.ReadBuf[9 + i];
            }
            return rev;
        }

        /// <summary>
        /// Returns the first simulator whose type and version both equal the given ones, or null
        /// when none does.
        /// </summary>
        public DebugSimulator FindDebugSimulator(int simulatorType, int simulatorVer) {
            DebugSimulator sim = null;
            for (int i = 0; i < SimulatorList.Count; i++) {
                if (SimulatorList[i].Type == simulatorType && SimulatorList[i].Version == simulatorVer) {
                    IDEGlobal.DebugOutput(string.Format("Find simulator:Type:{0}", SimulatorList[i].Type));
                    sim = SimulatorList[i];
                    break;
                }
            }
            return sim;
        }

        /// <summary>
        /// 获取连接设备的页面信息
        /// </summary>
        /// <returns></returns>
        public static DeviceVersionInfo GetDeviceVersionInfo() {
            DeviceVersionInfo info = new DeviceVersionInfo();
            // Queries the type with chip id 0, then the version; the version string is taken from
            // the version command only after that query has run.
            info.Type = GetConnectedDeviceType(0);
            info.Version = GetConnectedDeviceVer();
            info.VersionString = Commands.GetCmdString(Commands.CmdReadDeviceVersion, 9);
            System.Text.StringBuilder sn = new System.Text.StringBuilder();
            byte[] snbytes = GetConnectedDeviceSerialNumber();
            for (int i = 0; i < snbytes.Length; i++) {
                // Each serial byte becomes two uppercase hex digits, so 12 bytes make 24
                // characters; bytes 0x0A then 0xFF start the string with "0AFF".
                sn.AppendFormat("{0:X2}", snbytes[i]);
            }
            info.SerialNumber = sn.ToString();
            return info;
        }

        /// <summary>
        /// 连接设备
        /// </summary>
        /// <returns></returns>
        public static int ConnectDevice(int chipdebugid) {
            IDEGlobal.DebugOutput(string.Format("ConnectDevice:{0:X4}", chipdebugid));
            // Each attempt drops and reopens the HID connection with one-second timeouts and asks
            // for the device type with the given chip id. An all-zero reply header, any other
            // unexpected header, or an exception waits one second and retries. Only the expected
            // header with ReadBuf[9] equal to 0 ends the loop early.
            for (int i = 0; i < USB_MAX_RETRY; i++) {
                IDEGlobal.DebugOutput(string.Format("UsbInit:{0}", i));
                try {
                    UsbHID.Dispose();
                    UsbHID.UsbInit(PID, VID);
                    UsbHID.SetReadTimeout(1000);
                    UsbHID.SetWriteTimeout(1000);
                    if (UsbHID.Connected) {
                        // Also updates ConnDeviceType, so callers that reconnect through here see
                        // the type from the newest reply.
                        ConnDeviceType = DebugDevice.GetConnectedDeviceType(chipdebugid);
                        if(Commands.CmdReadDeviceType.ReadBuf[0] == 0 &&
                                   Commands.CmdReadDeviceType.ReadBuf[1] == 0 &&
                                   Commands.CmdReadDeviceType.ReadBuf[2] == 0 &&
                                   Commands.CmdReadDeviceType.ReadBuf[3] == 0 &&
                                   Commands.CmdReadDeviceType.ReadBuf[4] == 0){//EEPROM状态异常时,用这个
                            Program.mainForm.msgFrmShowMessage(string.Format("USB连接中...{0}", i));
                            System.Threading.Thread.Sleep(1000);
                            // DoEvents lets the window repaint and show the progress message
                            // between sleeps on this thread.
                            Application.DoEvents();
                            continue;
                        } else if (Commands.CmdReadDeviceType.ReadBuf[0] == 0 &&
                               Commands.CmdReadDeviceType.ReadBuf[1] == 0x25 &&
                               Commands.CmdReadDeviceType.ReadBuf[2] == 0xda &&
                               Commands.CmdReadDeviceType.ReadBuf[3] == 0x02 &&
                                Commands.CmdReadDeviceType.ReadBuf[4] == 0x01 &&
                               Commands.CmdReadDeviceType.ReadBuf[9] == 0) {
                            // Accepted reply; SwitchToChip reconnects through here when byte 9 of
                            // its own type reply is 1.
                            break;
                        } else {
                            Program.mainForm.msgFrmShowMessage(string.Format("USB连接中...{0}", i));
                            System.Threading.Thread.Sleep(1000);
                            Application.DoEvents();
                            continue;
                        }
                    }
                } catch (Exception) {
                    Program.mainForm.msgFrmShowMessage(string.Format("USB连接中...{0}", i));
                    IDEGlobal.DebugOutput("USB Retry...");
                    System.Threading.Thread.Sleep(1000);
                    Application.DoEvents();
                    continue;
                }
                // Reached only when UsbInit left the device unconnected, since every connected
                // branch above breaks or continues.
                if (!UsbHID.Connected) {
                    Program.mainForm.msgFrmShowMessage(string.Format("USB连接中...{0}", i));
                    System.Threading.Thread.Sleep(1000);
                    Application.DoEvents();
                }
            }
            // Only a missing connection is an error here; running out of attempts while connected
            // falls through with the last reply still in ReadBuf.
            if (!UsbHID.Connected)
            {
                throw new Exception("仿真器连接失败");
            }
            // Bytes 53 to 56 of the last type reply select the return value: 1 when they hold this
            // four-byte pattern, otherwise 0.
            if(Commands.CmdReadDeviceType.ReadBuf[53] == 0xCC && 
                Commands.CmdReadDeviceType.ReadBuf[54] == 0x21 &&
                Commands.CmdReadDeviceType.ReadBuf[55] == 0x43 &&
                Commands.CmdReadDeviceType.ReadBuf[56] == 0xCC)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 获取所有芯片
        /// </summary>
        /// <param name="curChip"></param>
        public static void GetAllChips(Chip curChip)
        {
            uint status = 0;
            uint[] readids = new uint[ID_MAX];
            IDEGlobal.DebugOutput(string.Format("GetAllChips()"));
            Program.mainForm.msgFrmShowMessage("读取设备支持芯片列表......");

            // The DLL fills idCount and readids; any status but 4096 throws before the shared
            // arrays are touched.
            status = DeviceUpdateDll.GetCurEmulatorBinVersion(idCount, readids);

            IDEGlobal.DebugOutput(string.Format("status:{0}", status));
            if (status != 4096)
            {
                throw new Exception("获取芯片ID失败");
            }
            // Clears both arrays so entries from an earlier, longer list do not remain past
            // idCount[0].
            for (int i = 0; i < ID_MAX; i++)
            {
                ids[i] = 0;
                vers[i] = 0;
            }
            IDEGlobal.DebugOutput(string.Format("idCount:{0}", idCount[0]));
            for (int i = 0; i < idCount[0]; i++)
            {
                // Each entry packs the chip id in the low 16 bits and the version in bits 16 to
                // 23: 0x00031234 gives id 0x1234 and version 3.
                ids[i] = readids[i] & 0xFFFF;
                vers[i] = (readids[i] >> 16) & 0xFF;
                IDEGlobal.DebugOutput(string.Format("id:{0:X4},ver:{1}", ids[i],vers[i]));
               
            }
            Program.mainForm.msgFrmShowMessage("连接仿真器......");
            // Reconnects with chip id 0 afterwards; the ConnectDevice return value is not used.
            ConnectDevice(0);
        }

        /// <summary>
        /// 更新仿真芯片(芯片支持)
        /// </summary>
        public static void UpdateChips(Chip curChip)
        {
            IDEGlobal.DebugOutput(string.Format("UpdateChips()"));
            // GetAllChips refreshes ids from the device and reconnects, so the check below uses
            // the current list.
            GetAllChips(curChip);
            // Nothing is written when the device already lists the chip id.
            if (ids.Contains((uint)curChip.DebugChipID))
            {
                return;
            }
            Program.mainForm.msgFrmShowMessage("检测仿真器是否支持当前芯片仿真......");
            // Runs before the version string is read from CmdQuerySimulatorVer for the match
            // below.
            DebugSimulator.GetConnectedSimulatorVer();
            //仿真器固件不是EmulatorIII,烧录bin
            if (!Regex.Match(Commands.GetCmdString(Commands.CmdQuerySimulatorVer, 9), @"EmulatorIII\s").Success)
            {
                // The tuple gives the version in Item2, the write address in Item4 and the image
                // in Item5; null is treated as no bin file for this chip id.
                Tuple<string, int, uint, uint, byte[]> code = FirmewareManager.GetBinCode((uint)curChip.DebugChipID);
                if(code == null)
                {
                    throw new Exception(string.Format("bin file not find,chip id:({0:x4})", (uint)curChip.DebugChipID));
                }
                IDEGlobal.DebugOutput(string.Format("add chip:{0:x4},ver:{1},addr：{2:x8},length:{3}", curChip.DebugChipID, code.Item2, code.Item4, code.Item5.Length));
                Program.mainForm.msgFrmShowMessage("正在添加仿真芯片......");
               
                // Writes the image with the chip id and its version byte. With EmulatorIII
                // firmware this whole block is skipped, and the method returns without writing.
                uint status = DeviceUpdateDll.HS_EmulatorUpdateMcuBin(code.Item5, (uint)code.Item4, (uint)code.Item5.Length, (ushort)curChip.DebugChipID, (byte)code.Item2, 1);
                IDEGlobal.DebugOutput(string.Format("status:{0}", status));
                if (status != 4096)
                {
                    throw new Exception("仿真器更新失败");
                }
                // After a successful write, waits one second and then reconnects with this chip
                // id, which also refreshes ConnDeviceType.
                System.Threading.Thread.Sleep(1000);
                ConnectDevice(curChip.DebugChipID);
            }

        }

        /// <summary>
        /// 切换芯片（通过芯片，切换仿真器固件）
        /// </summary>
        /// <param name="curChip"></param>
        public static void SwitchToChip(Chip curChip)
        {
            IDEGlobal.DebugOutput(string.Format("SwitchToChip():{0:x4}", curChip.DebugChipID));

            // The type query with this chip id fills ReadBuf. A byte 9 of 1 leads to a reconnect,
            // and ConnectDevice accepts a reply early only when its byte 9 is 0.
            ConnDeviceType = GetConnectedDeviceType(curChip.DebugChipID);
            if (Commands.CmdReadDeviceType.ReadBuf[9] == 1)
            {
                Program.mainForm.msgFrmShowMessage("正在切换芯片......");
                //不能通过bin文件来切换固件,bin文件校验不一定匹配
                IDEGlobal.DebugOutput("需要切换固件,正在切换固件中......");
                ConnectDevice(curChip.DebugChipID);
            }
            // The version is read after any reconnect, so type and version come from the same
            // connection.
            ConnDeviceVersion = DebugDevice.GetConnectedDeviceVer();
            IDEGlobal.DebugOutput(string.Format("Connected device type:{0},version:{1}", ConnDeviceType, ConnDeviceVersion));
            //设备版本与项目版本是否一致
            CurrentDebugDevice = curChip.GetDebugDevice(ConnDeviceType, ConnDeviceVersion);
            if (CurrentDebugDevice == null)
            {
                throw new Exception(string.Format("连接的设备与项目设置的设备不匹配,连接的设备:类型:{0} 版本:{1}", ConnDeviceType, ConnDeviceVersion));
            }
            // Stored statically, because CheckDeviceUpdate later reads its VersionString.
            DebugSimulator.ConnSimulatorInfo = DebugSimulator.GetSimulatorVersionInfo();
            IDEGlobal.DebugOutput(string.Format("Connected simulator type:{0},ver:{1},verstring:{2}", DebugSimulator.ConnSimulatorInfo.Type, DebugSimulator.ConnSimulatorInfo.Version, DebugSimulator.ConnSimulatorInfo.VersionString));
            //仿真器类型是否匹配
            DebugSimulator sim = CurrentDebugDevice.FindDebugSimulator(DebugSimulator.ConnSimulatorInfo.Type, DebugSimulator.ConnSimulatorInfo.Version);
            if (sim == null)
            {
                throw new Exception(string.Format("连接的仿真器与项目设置的仿真器不匹配,连接的仿真器:类型:{0} 版本:{1}", DebugSimulator.ConnSimulatorInfo.Type, DebugSimulator.ConnSimulatorInfo.Version));
            }
            // Set only after both checks pass; both update checks dereference it.
            CurrentDebugDevice.ActiveSimulator = sim;
        }

        /// <summary>
        /// 比较版本文本 (如 "V9.0" 与 "V10.0"): 各段按数字比较, 不是数字的段按文本比较
        /// </summary>
        private static int CompareVersion(string a, string b)
        {
            // Both sides are trimmed, lowercased, stripped of leading v characters and split on
            // dots, so " V1.2" becomes ["1","2"].
            string[] x = a.Trim().ToLower().TrimStart('v').Split('.');
            string[] y = b.Trim().ToLower().TrimStart('v').Split('.');
            for (int i = 0; i < x.Length && i < y.Length; i++)
            {
                int m, n;
                // Parts are compared as numbers only when both parse as integers, otherwise as
                // strings, so "1a" against "1b" compares as text.
                int result = int.TryParse(x[i], out m) && int.TryParse(y[i], out n) ? m.CompareTo(n) : x[i].CompareTo(y[i]);
                if (result != 0)
                {
                    return result;
                }
            }
            // When all shared parts are equal, the one with more parts is greater: "1.2" against
            // "1.2.1" is negative, and "1.0" against "1" is positive.
            return x.Length.CompareTo(y.Length);
        }

        /// <summary>
        /// 检测设备固件,如果有新的RBF或者reg文件就提示更新
        /// </summary>
        public static void CheckDeviceUpdate(Chip curChip)
        {
            
            IDEGlobal.DebugOutput(string.Format("CheckDeviceUpdate()"));
            // With no chip, nothing is checked and no error is raised.
            if (curChip == null)
            {
                return;
            }
            Program.mainForm.msgFrmShowMessage("正在检测固件版本......");
            try
            {
                FirmewareManager manager = new FirmewareManager();
                string name = "";
                string simverstr = DebugSimulator.ConnSimulatorInfo.VersionString;
                // The bin name comes from the simulator version string. It is EmulatorIII when
                // that word is followed by whitespace; otherwise it is the first known name that
                // matches the string as a regular expression.
                if (Regex.Match(simverstr, @"EmulatorIII\s").Success)
                {
                    name = "EmulatorIII";
                }
                else
                {
                    List<string> binNames = manager.GetAllNames();
                    for (int i = 0; i < binNames.Count; i++)
                    {
                        if (Regex.Match(simverstr, binNames[i]).Success)
                        {
                            name = binNames[i];
                            break;
                        }
                    }
                }
                // An empty name skips the bin check, but the rbf check below still runs.
                if (name != "")
                {
                    string fileVerStr = manager.GetVersionString(name, "bin", "");
                    string curVerStr = "";
                    // Takes a version that follows whitespace, such as " V2.5" in "... V2.5",
                    // trimmed to "V2.5". Groups[0] always exists, so when nothing matches,
                    // curVerStr becomes empty and the check below skips the update.
                    Match match = Regex.Match(simverstr, @"\sV\w+\.\w+");
                    if (match.Groups.Count > 0)
                    {
                        curVerStr = match.Groups[0].Value.Trim();
                    }
                    string minVerStr = manager.GetMinVersionString(name, "bin", "");
                    // Any empty version string skips the comparison and the prompt.
                    if (fileVerStr.Trim() != "" && curVerStr.Trim() != "" && minVerStr.Trim() != "")
                    {
                        // An update is offered only when the current version is older than the
                        // file's but not below the minimum, compared part by part as numbers,
                        // so "V9.0" sorts before "V10.0".
                        if (CompareVersion(curVerStr, fileVerStr) < 0 &&
                           CompareVersion(curVerStr, minVerStr) >= 0)//兼容的固件,可以自动更新
                        {
                            // The prompt appears only while the device-update setting is "true".
                            if (AppSettingsLoader.GetProperty("device-update").ToLower() == "true")
                            {
                                FormUpdatePrompt frm = new FormUpdatePrompt();
                                frm.Text = "仿真器更新";
                                frm.MessageString = "检测到新的仿真器版本，需要更新吗?";
                                frm.NextTip = false;
                                if (frm.ShowDialog() == DialogResult.Yes)
                                {
                                    Program.mainForm.msgFrmShowMessage("正在更新仿真器，请稍等...");
                                    Application.DoEvents();
                                    // The state status is only logged; it does not stop the
                                    // update.
                                    uint status = DeviceUpdateDll.HS_EmulatorGetstate();
                                    IDEGlobal.DebugOutput(string.Format("status:{0}", status));
                                    // Loads the image named after the firmware plus ".bin" and its
                                    // address. The write below passes version byte 0 and must
                                    // return 4096.
                                    byte[] code = manager.GetFirmwareCode(name + ".bin");
                                    uint addr = manager.GetAddr(name, "bin");
                                    // 版本按版本文本比较 (上面), 不用版本字节
                                    status = DeviceUpdateDll.HS_EmulatorUpdateMcuBin(code, addr, (uint)code.Length, (ushort)manager.GetID(name, "bin"), 0, 1);
                                    IDEGlobal.DebugOutput(string.Format("status:{0}", status));
                                    if (status != 4096)
                                    {
                                        throw new Exception("仿真器更新失败");
                                    }
                                    // After a successful write, waits one second and reconnects
                                    // with the chip id.
                                    System.Threading.Thread.Sleep(1000);
                                    ConnectDevice(curChip.DebugChipID);
                                    Program.mainForm.msgFrmShowMessage("仿真器更新成功");
                                    Application.DoEvents();
                                }
                                // Saved whatever the answer: ticking NextTip stores "false", which
                                // turns this prompt off for later checks.
                                AppSettingsLoader.SetProperty("device-update", frm.NextTip ? "false" : "true");
                            }
                        }
                        
                    }
                }
                //芯片文件
                DebugSimulator activeSimulator = CurrentDebugDevice.ActiveSimulator;
                if (activeSimulator.Config)//如果仿真固件配置成功，再更新rbf文件
                {
                    // The rbf check runs only for simulators marked Config. It uses ConfigID both
                    // to read the simulator serial and to find the rbf name.
                    IDEGlobal.DebugOutput(string.Format("Simulator need config,config ID:{0}", activeSimulator.ConfigID));
                    string sn = IDEGlobal.GetAsciiString(DebugSimulator.GetConnectedSimulatorSerialNumber(activeSimulator.ConfigID));
                    name = manager.GetNameByID(activeSimulator.ConfigID, "rbf");
                    if (sn != null && sn != "" && name != "")
                    {
                        // The serial string is passed as the checksum key to look up which rbf
                        // version the simulator holds.
                        string curVerStr = manager.FindRbfVersionByChecksum(name, sn);
                        string fileVerString = manager.GetVersionString(name, "rbf", "");
                        string minVerStr = manager.GetMinVersionString(name, "rbf", "");
                        if (fileVerString.Trim() != "" && curVerStr.Trim() != "" && minVerStr.Trim() != "")
                        {
                            if (CompareVersion(curVerStr, fileVerString) < 0 &&
                              CompareVersion(curVerStr, minVerStr) >= 0)//兼容的仿真器文件
                            {
                                // Gated by its own simulator-update setting, which is saved after
                                // the prompt in the same way as device-update.
                                if (AppSettingsLoader.GetProperty("simulator-update").ToLower() == "true")
                                {
                                    FormUpdatePrompt frm = new FormUpdatePrompt();
                                    frm.Text = "仿真芯片更新";
                                    frm.MessageString = "检测到新的仿真芯片文件，需要更新吗?";
                                    frm.NextTip = false;
                                    if (frm.ShowDialog() == DialogResult.Yes)
                                    {
                                        Program.mainForm.msgFrmShowMessage("正在更新芯片文件，请稍等...");
                                        Application.DoEvents();
                                        uint status = DeviceUpdateDll.HS_EmulatorGetstate();
                                        IDEGlobal.DebugOutput(string.Format("status:{0}", status));
                                        byte[] dataBuf = manager.GetFirmwareCode(name + ".rbf");
                                        status = DeviceUpdateDll.HS_EmulatorUpdateFpgaRbf((byte)manager.GetID(name, "rbf"), (uint)dataBuf.Length, dataBuf);
                                        IDEGlobal.DebugOutput(string.Format("status:{0}", status));
                                        // The rbf write reports success as 8192, not the 4096 used
                                        // for bin writes.
                                        if (status != 8192)
                                        {
                                            throw new Exception("芯片文件更新失败");
                                        }
                                        System.Threading.Thread.Sleep(1000);
                                        //重连设备,如果有过程配置文件,发送过程配置文件
                                        ConnectDevice(curChip.DebugChipID);
                                        Program.mainForm.msgFrmShowMessage("芯片文件更新成功");
                                        Application.DoEvents();
                                    }
                                    AppSettingsLoader.SetProperty("simulator-update", frm.NextTip ? "false" : "true");
                                }
                            }
                        }
                    }
                    // Sent whenever Config is set, whether or not an update ran, and after any
                    // reconnect.
                    Commands.CmdFPGAConfig.Dat[0] = (byte)activeSimulator.ConfigID;
                    Commands.CmdFPGAConfig.SendForAck();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// 检测设备固件,如果有新的RBF或者reg文件就提示更新新的固件
        /// </summary>
        public static void CheckDeviceUpdateNewBin(Chip curChip)
        {

            // Follows the same flow as CheckDeviceUpdate, except for how the bin is chosen and how
            // its version is compared.
            IDEGlobal.DebugOutput(string.Format("CheckDeviceUpdateNewBin()"));
            if (curChip == null)
            {
                return;
            }
            Program.mainForm.msgFrmShowMessage("正在检测固件版本......");
            try
            {
                FirmewareManager manager = new FirmewareManager();
                string name = "";
                //仿真固件文件
                if (Regex.Match(DebugSimulator.ConnSimulatorInfo.VersionString, @"EmulatorIII\s").Success)
                {
                    name = "EmulatorIII";
                }
                else
                {
                    List<string> binNames = manager.GetAllBinNames();
                    for (int i = 0; i < binNames.Count; i++)
                    {
                        // Picks the first bin file of the chip (FirmewareManager.IsBinFileOf).
                        if (FirmewareManager.IsBinFileOf(binNames[i], (uint)curChip.DebugChipID))
                        {
                            name = binNames[i];
                            break;
                        }
                    }
                }
                // EmulatorIII and a chip without a matching bin skip the bin check; otherwise the
                // versions are compared as numbers, not as text.
                if (name != "" && name != "EmulatorIII")
                {
                    Tuple<string, int, uint, uint, byte[]> code = FirmewareManager.GetBinCode((uint)curChip.DebugChipID);
                    if (code == null)
                    {
                        throw new Exception(string.Format("bin file not find,chip id:({0:x4})", (uint)curChip.DebugChipID));
                    }
                    // The file's version byte is compared with the version the device reports for
                    // this chip id.
                    int newVer = code.Item2;
                    int oldVer = 0;
                    // GetAllChips refreshes ids and vers, and also reconnects with chip id 0,
                    // before the lookup.
                    GetAllChips(curChip);
                    // oldVer stays 0 when the device does not list the chip, so any file version
                    // above 0 prompts; device version 3 against file version 5 also prompts.
                    for(int i=0;i<ids.Length;i++)
                    {
                        if(ids[i] == curChip.DebugChipID)
                        {
                            oldVer = (int)vers[i];
                            break;
                        }
                    }
                    if(newVer > oldVer)
                    {
                        if (AppSettingsLoader.GetProperty("device-update").ToLower() == "true")
                        {
                            FormUpdatePrompt frm = new FormUpdatePrompt();
                            frm.Text = "仿真器更新";
                            frm.MessageString = "检测到新的仿真器版本，需要更新吗?";
                            frm.NextTip = false;
                            if (frm.ShowDialog() == DialogResult.Yes)
                            {
                                Program.mainForm.msgFrmShowMessage("正在更新仿真器，请稍等...");
                                Application.DoEvents();
                                uint status = DeviceUpdateDll.HS_EmulatorGetstate();
                                IDEGlobal.DebugOutput(string.Format("status:{0}", status));
                                IDEGlobal.DebugOutput(string.Format("update chip:{0:x4},ver:{1},addr：{2:x8},length:{3}", curChip.DebugChipID, code.Item2, code.Item4, code.Item5.Length));
                                // Unlike CheckDeviceUpdate, this write passes the file's own
                                // version byte from Item2 instead of 0.
                                status = DeviceUpdateDll.HS_EmulatorUpdateMcuBin(code.Item5, (uint)code.Item4, (uint)code.Item5.Length, (ushort)curChip.DebugChipID, (byte)code.Item2, 1);
                                IDEGlobal.DebugOutput(string.Format("status:{0}", status));
                                if (status != 4096)
                                {
                                    throw new Exception("仿真器更新失败");
                                }
                                System.Threading.Thread.Sleep(1000);
                                ConnectDevice(curChip.DebugChipID);
                                Program.mainForm.msgFrmShowMessage("仿真器更新成功");
                                Application.DoEvents();
                            }
                            // Stored after the prompt whatever the answer, as in
                            // CheckDeviceUpdate.
                            AppSettingsLoader.SetProperty("device-update", frm.NextTip ? "false" : "true");
                        }
                    }
                }
                //芯片文件
                DebugSimulator activeSimulator = CurrentDebugDevice.ActiveSimulator;
                if (activeSimulator.Config)//如果仿真固件配置成功，再更新rbf文件
                {
                    IDEGlobal.DebugOutput(string.Format("Simulator need config,config ID:{0}", activeSimulator.ConfigID));
                    string sn = IDEGlobal.GetAsciiString(DebugSimulator.GetConnectedSimulatorSerialNumber(activeSimulator.ConfigID));
                    name = manager.GetNameByID(activeSimulator.ConfigID, "rbf");
                    if (sn != null && sn != "" && name != "")
                    {
                        // Same rbf lookup and version comparison as in CheckDeviceUpdate.
                        string curVerStr = manager.FindRbfVersionByChecksum(name, sn);
                        string fileVerString = manager.GetVersionString(name, "rbf", "");
                        string minVerStr = manager.GetMinVersionString(name, "rbf", "");
                        if (fileVerString.Trim() !="" && curVerStr.Trim() != "" && minVerStr.Trim() != "")
                        {
                            if (CompareVersion(curVerStr, fileVerString) < 0 &&
                              CompareVersion(curVerStr, minVerStr) >= 0)//兼容的仿真器文件
                            {
                                if (AppSettingsLoader.GetProperty("simulator-update").ToLower() == "true")
                                {
                                    FormUpdatePrompt frm = new FormUpdatePrompt();
                                    frm.Text = "仿真芯片更新";
                                    frm.MessageString = "检测到新的仿真芯片文件，需要更新吗?";
                                    frm.NextTip = false;
                                    if (frm.ShowDialog() == DialogResult.Yes)
                                    {
                                        Program.mainForm.msgFrmShowMessage("正在更新芯片文件，请稍等...");
                                        Application.DoEvents();
                                        uint status = DeviceUpdateDll.HS_EmulatorGetstate();
                                        IDEGlobal.DebugOutput(string.Format("status:{0}", status));
                                        byte[] dataBuf = manager.GetFirmwareCode(name + ".rbf");
                                        status = DeviceUpdateDll.HS_EmulatorUpdateFpgaRbf((byte)manager.GetID(name, "rbf"), (uint)dataBuf.Length, dataBuf);
                                        IDEGlobal.DebugOutput(string.Format("status:{0}", status));
                                        if (status != 8192)
                                        {
                                            throw new Exception("芯片文件更新失败");
                                        }
                                        System.Threading.Thread.Sleep(1000);
                                        //重连设备,如果有过程配置文件,发送过程配置文件
                                        ConnectDevice(curChip.DebugChipID);
                                        Program.mainForm.msgFrmShowMessage("芯片文件更新成功");
                                        Application.DoEvents();
                                    }
                                    AppSettingsLoader.SetProperty("simulator-update", frm.NextTip ? "false" : "true");
                                }
                            }
                        }
                    }
                    // As in CheckDeviceUpdate, sent whenever Config is set.
                    Commands.CmdFPGAConfig.Dat[0] = (byte)activeSimulator.ConfigID;
                    Commands.CmdFPGAConfig.SendForAck();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
    }
}
