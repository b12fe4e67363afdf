/*
 * Runs the EEPROM actions and the program download of the main window against the connected debug
 * device. Each action first checks for an open project. The EEPROM actions also check that the
 * "eeprom-enable" setting is true and that the chip has EEPROM. The actions then drive the shared
 * command objects in Commands by filling their Dat bytes and sending them. EEPROM reads and writes
 * are split into full USB_DATA_LEN packets plus one shorter tail packet. Writing and erasing end
 * by calling ReadEEPROM() so the EEPROM form shows what the chip now holds, while each Do method
 * catches exceptions, logs them and reports them in a message box.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using DebugService;
using RedirectDll;
using IDE.Src.DebugDev;
using IDE.Src;

namespace IDE
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Reads the chip's EEPROM in chunks of at most 58 bytes and fills eeDat from index 0, the
        /// byte at StartAddr. eeDat therefore has to hold at least Size entries. For
        /// example, Size 128 gives two 58-byte reads and a final read of 12 bytes. A null buffer
        /// makes the method return without reading anything.
        /// </summary>
        public void ReadEEPROM(IDE.Src.Chip curChip, uint[] eeDat)
        {
            if (eeDat == null)
            {
                return;
            }
            int eepromAddr = curChip.EEPROM.StartAddr;
            int eepromSize = curChip.EEPROM.Size;
            // Integer division and remainder split the size into whole packets and a tail; when
            // Size is an exact multiple of USB_DATA_LEN, left is 0 and no tail read is made.
            int nums = eepromSize / Commands.USB_DATA_LEN;
            int left = eepromSize % Commands.USB_DATA_LEN;
            int offset = 0;

            for (int i = 0; i < nums; i++)
            {
                // offset is the chip address of this chunk and includes StartAddr, while the eeDat
                // index below is i * USB_DATA_LEN without it, so eeDat is relative to the start of
                // the EEPROM.
                offset = eepromAddr + i * Commands.USB_DATA_LEN;
                IDEGlobal.DebugOutput(string.Format("Create Read EEPROM Data CMD:ReadAddr:[{0:X4}] Len:[{1}]", offset, Commands.USB_DATA_LEN));

                // The address goes out little-endian in Dat[0] and Dat[1]; only the low 16 bits of
                // offset are sent.
                Commands.CmdReadEEPROM.Dat[0] = (byte)(offset);
                Commands.CmdReadEEPROM.Dat[1] = (byte)(offset >> 8);

                // Dat[2] takes USB_DATA_LEN without a cast, so that value fits in one byte and the
                // high length byte in Dat[3] is 0.
                Commands.CmdReadEEPROM.Dat[2] = Commands.USB_DATA_LEN;
                Commands.CmdReadEEPROM.Dat[3] = (byte)(Commands.USB_DATA_LEN >> 8);

                // CmdReadEEPROM is one shared object, so its Dat and ReadBuf are reused by every
                // call; the data is copied out of ReadBuf before the next send overwrites it.
                Commands.CmdReadEEPROM.SendForData();

                for (int j = 0; j < Commands.USB_DATA_LEN; j++)
                {
                    // Payload bytes start at ReadBuf index 6, and each byte is widened into one
                    // uint entry of eeDat.
                    eeDat[i * Commands.USB_DATA_LEN + j] = Commands.CmdReadEEPROM.ReadBuf[6 + j];
                }

            }
            if (left > 0)
            {
                // The tail read starts right after the nums whole packets and asks for only left
                // bytes.
                offset = eepromAddr + nums * Commands.USB_DATA_LEN;
                IDEGlobal.DebugOutput(string.Format("Create Read EEPROM Data CMD:ReadAddr:[{0:X4}] Len:[{1}]", offset, (byte)left));

                Commands.CmdReadEEPROM.Dat[0] = (byte)(offset);
                Commands.CmdReadEEPROM.Dat[1] = (byte)(offset >> 8);

                // left is below USB_DATA_LEN, so Dat[3] is 0 here as well.
                Commands.CmdReadEEPROM.Dat[2] = (byte)(left);
                Commands.CmdReadEEPROM.Dat[3] = (byte)(left >> 8);

                Commands.CmdReadEEPROM.SendForData();

                for (int j = 0; j < left; j++)
                {
                    eeDat[nums * Commands.USB_DATA_LEN + j] = Commands.CmdReadEEPROM.ReadBuf[6 + j];
                }
            }
        }
        /// <summary>
        /// Checks the open project, the eeprom-enable setting, the chip and its EEPROM in that
        /// order and throws an Exception with a user-facing message for the first check that fails.
        /// It then reads the whole EEPROM into a new array of EEPROM.Size entries and hands it to
        /// the EEPROM form. It catches nothing itself, so when DoWriteEEPROM or DoEraseEEPROM call
        /// it inside their try blocks, a failed refresh is reported as a failed write or erase.
        /// </summary>
        public void ReadEEPROM()
        {
            if (PrjManager == null || PrjManager.CurProject == null)
            {
                throw new Exception("请打开项目后再操作");
            }
            // The setting is compared case-insensitively with "true"; any other value blocks the
            // action.
            if (AppSettingsLoader.GetProperty("eeprom-enable").ToLower() != "true")
            {
                throw new Exception("EEPROM禁止使用");
            }
            var curChip = PrjManager.CurProject.CurChip;
            if (curChip == null)
            {
                throw new Exception("项目没有选择芯片");
            }
            if (curChip.EEPROM == null)
            {
                throw new Exception("该芯片没有EEPROM");
            }
            if (curChip != null && curChip.EEPROM != null)
            {
                uint[] eeDat = new uint[curChip.EEPROM.Size];
                ReadEEPROM(curChip, eeDat);
                _eepromForm.UpdateView(eeDat);
            }


        }
        /// <summary>
        /// Lets the user pick a .bin file and writes it into the chip's EEPROM from StartAddr. It
        /// sends one header command with the address and byte count, then the bytes in data
        /// packets, each sent with SendForAck. A missing chip or EEPROM, or a cancelled dialog,
        /// returns without any message, and every exception thrown inside the try is logged and
        /// shown.
        /// </summary>
        public void DoWriteEEPROM()
        {
            try
            {
                if (PrjManager == null || PrjManager.CurProject == null)
                {
                    throw new Exception("请打开项目后再操作");
                }
                if (AppSettingsLoader.GetProperty("eeprom-enable").ToLower() != "true")
                {
                    throw new Exception("EEPROM禁止使用");
                }
                var curChip = PrjManager.CurProject.CurChip;
                if (curChip == null || curChip.EEPROM == null)
                {
                    return;
                }
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = ("Bin Files(*.bin)|*.bin");
                if (ofd.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                string file = ofd.FileName;
                FileInfo fi = new FileInfo(file);
                // Bytes beyond the EEPROM size are dropped, and a shorter file writes only its own
                // length: with Size 256, a 300-byte file writes 256 bytes and a 100-byte file
                // writes 100.
                int sizeToBe = Math.Min(curChip.EEPROM.Size, (int)fi.Length);

                FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read);
                BinaryReader br = new BinaryReader(fs);

                byte[] buf = new byte[sizeToBe];

                br.Read(buf, 0, sizeToBe);

                br.Close();
                fs.Close();

                int eepromAddr = curChip.EEPROM.StartAddr;
                int eepromSize = sizeToBe; //修改下载多少字节

                int nums = eepromSize / Commands.USB_DATA_LEN;
                int left = eepromSize % Commands.USB_DATA_LEN;
                MessageForm.ShowOutputString("\r\n正在下载EEPROM数据...");

                // The header carries the 16-bit start address in Dat[0..1] and the 32-bit byte
                // count little-endian in Dat[2..5]; the data packets that follow add up to exactly
                // sizeToBe bytes.
                Commands.CmdWriteEEPROM.Dat[0] = (byte)(eepromAddr & 0x00ff);
                Commands.CmdWriteEEPROM.Dat[1] = (byte)((eepromAddr >> 8) & 0x00ff);

                Commands.CmdWriteEEPROM.Dat[2] = (byte)(sizeToBe & 0x000000ff);
                Commands.CmdWriteEEPROM.Dat[3] = (byte)((sizeToBe >> 8) & 0x000000ff);
                Commands.CmdWriteEEPROM.Dat[4] = (byte)((sizeToBe >> 16) & 0x000000ff);
                Commands.CmdWriteEEPROM.Dat[5] = (byte)((sizeToBe >> 24) & 0x000000ff);
                
                // The header is sent before any data packet, so the device gets the address and
                // count first.
                Commands.CmdWriteEEPROM.SendForAck();
                for (int i = 0; i < nums; i++)
                {
                    for (int j = 0; j < Commands.USB_DATA_LEN; j++)
                    {
                        // Packet i carries buf bytes from i * USB_DATA_LEN up to, but not
                        // including, (i + 1) * USB_DATA_LEN.
                        Commands.DatCmdEEPROMData.Dat[j] = buf[i * Commands.USB_DATA_LEN + j];
                    }
                    ((UsbCommand)Commands.DatCmdEEPROMData).SendForAck();
                }
                // An empty file gives nums and left of 0, so only a header with count 0 is sent.
                if (left > 0)
                {
                    for (int i = 0; i < left; i++)
                    {
                        Commands.DatCmdEEPROMData.Dat[i] = buf[nums * Commands.USB_DATA_LEN + i];
                    }
                    ((UsbCommand)Commands.DatCmdEEPROMData).SendForAck();
                }
                // Reads the chip back so the form shows what was written; if this throws, the
                // catch runs and no success message appears.
                ReadEEPROM();
                MessageForm.ShowOutputString("\r\nEEPROM数据下载成功");
                MessageBox.Show("EEPROM数据下载成功", "Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // The log gets the message and the stack trace, while the user sees only the
                // message.
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageForm.ShowOutputString("\r\nEEPROM数据下载失败");
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }
        /// <summary>
        /// Saves the EEPROM contents held by the EEPROM form to a .bin file. Cancelling the dialog
        /// writes and says nothing.
        /// </summary>
        public void DoExportEEPROMData()
        {
            try
            {

                if (PrjManager == null || PrjManager.CurProject == null)
                {
                    throw new Exception("请打开项目后再操作");
                }
                if (AppSettingsLoader.GetProperty("eeprom-enable").ToLower() != "true")
                {
                    throw new Exception("EEPROM禁止使用");
                }
                var curChip = PrjManager.CurProject.CurChip;
                // Without a chip or EEPROM the export returns silently, and nothing about it is
                // shown to the user.
                if (curChip == null || curChip.EEPROM == null)
                {
                    return;
                }

                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Bin Files(*.bin)|*.bin";
                sfd.DefaultExt = ".bin";

                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    // using: the file is closed also when a read or write throws
                    using (FileStream fs = new FileStream(sfd.FileName, FileMode.Create, FileAccess.Write))
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        // Both branches write _eepromForm.EEdat; when the form holds no data yet,
                        // the chip is read first and the view updated. The target file has already
                        // been created empty by FileMode.Create, so a failing read leaves that
                        // empty file behind.
                        if (_eepromForm.EEdat != null)
                        {
                            bw.Write(_eepromForm.EEdat);
                        }
                        else
                        {
                            //重新读文件
                            uint[] dat = new uint[PrjManager.CurProject.CurChip.EEPROM.Size];
                            ReadEEPROM(curChip, dat);
                            _eepromForm.UpdateView(dat);
                            bw.Write(_eepromForm.EEdat); 
                        }
                        bw.Close();
                        fs.Close();
                    }
                    // Success is reported only after the using block has closed the file.
                    MessageForm.ShowOutputString("\r\nEEPROM数据导出成功");
                    MessageBox.Show("EEPROM数据导出成功", "Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageForm.ShowOutputString("\r\nEEPROM数据导出失败");
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        /// <summary>
        /// Sends the erase command, then re-reads the EEPROM so the form shows the erased contents.
        /// Unlike ReadEEPROM(), a missing chip or EEPROM makes this method return without any
        /// message.
        /// </summary>
        public void DoEraseEEPROM()
        {
            try
            {
                if (PrjManager == null || PrjManager.CurProject == null)
                {
                    throw new Exception("请打开项目后再操作");
                }
                if (AppSettingsLoader.GetProperty("eeprom-enable").ToLower() != "true")
                {
                    throw new Exception("EEPROM禁止使用");
                }
                var curChip = PrjManager.CurProject.CurChip;
                if (curChip == null || curChip.EEPROM == null)
                {
                    return;
                }
                // No Dat bytes are set here; the command is sent as it stands.
                Commands.CmdEraseEEPROM.SendForAck();
                ReadEEPROM();
                MessageForm.ShowOutputString("\r\nEEPROM擦除成功");
                MessageBox.Show("EEPROM擦除成功", "Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageForm.ShowOutputString("\r\nEEPROM擦除失败");
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

       
        /// <summary>
        /// Downloads the compiled program to the chip through a debugger built for this download.
        /// It refuses with an error box when the last compile failed, when the compile
        /// configuration changed afterwards, or when no project is active. It then ends any running
        /// debug session, prepares the device, creates and wires a new debugger, optionally erases
        /// EEPROM and starts the download. The finally block hides msgFrm on every exit, the early
        /// returns included.
        /// </summary>
        public void DoDownLoad()
        {
            try
            {
                //没有编译成功的
                if (CompilerManager.Success == false)
                {
                    MessageBox.Show("程序没有编译成功，无法进行下载", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                //修改了编译配置后必须重新编译
                if (compileConfigurationChanged)
                {
                    MessageBox.Show("修改了编译配置后必须重新编译才能进行下载", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (null == PrjManager.CurProject)
                {
                    MessageBox.Show("没有找到活动的项目", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                //重新进行项目的下载
                if (Debuger != null && Debuger.Debugging)
                    Debuger.ExitDebug();

                // When ConnectDevice reports Connected, the device's stored chip data is updated
                // before switching chips and checking with CheckDeviceUpdateNewBin; otherwise the
                // device is only switched to the chip and checked with CheckDeviceUpdate.
                if (DebugDevice.ConnectDevice(PrjManager.CurProject.CurChip.DebugChipID) == (int)DeviceState.Connected)
                {
                    DebugDevice.UpdateChips(PrjManager.CurProject.CurChip);    //更改设备中已存芯片信息
                    DebugDevice.SwitchToChip(PrjManager.CurProject.CurChip);   //切换到当前调试芯片信息
                    DebugDevice.CheckDeviceUpdateNewBin(PrjManager.CurProject.CurChip);  //检查设备是否需要更新固件
                }
                else
                {
                    DebugDevice.SwitchToChip(PrjManager.CurProject.CurChip);   //切换到当前调试芯片信息
                    DebugDevice.CheckDeviceUpdate(PrjManager.CurProject.CurChip);  //检查设备是否需要更新固件
                }

                // The deduced language type and the current device together choose the debugger
                // the chip returns.
                string languaeType = PrjManager.CurProject.GetDeduceLanguageType();

                if (PrjManager.CurProject.CurChip == null)
                {
                    throw new Exception("当前项目没有选择芯片");
                }
                var curDevice = DebugDevice.CurrentDebugDevice;
                // The new debugger replaces _debuger, which the Debuger property returns from here
                // on.
                _debuger = PrjManager.CurProject.CurChip.GetDebuger(languaeType, curDevice);
                if (_debuger == null)
                {
                    MessageBox.Show("该芯片不支持下载", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }


                // Device, main form and project are set on the debugger before events are attached
                // and before StartDownLoad runs.
                Debuger.CurDevice = curDevice;
                Debuger.MainForm = this;
                Debuger.SetDebugProject(PrjManager.CurProject);

                // The handlers are attached to this new instance, so each download's debugger gets
                // its own subscriptions.
                Debuger.OnDebugStart += new EventHandler<DebugEventArgs>(DbgManager_OnDebugStart);
                Debuger.OnDebugExit += new EventHandler<DebugEventArgs>(DbgManager_OnDebugExit);
                Debuger.OnUpdatePcValue += new EventHandler<DebugUpdateValueEventArgs>(_debugManager_OnUpdatePcValue);

                // Every debug view and the project are told about the new debugger so they use
                // this instance and not an earlier one.
                _ramBank0From.OnNewDebuger(Debuger);
                _sfrFrom.OnNewDebuger(Debuger);
                _watch1From.OnNewDebuger(Debuger);
                _watch2From.OnNewDebuger(Debuger);
                _watch3From.OnNewDebuger(Debuger);
                _watch4From.OnNewDebuger(Debuger);
                _disassemblyForm.OnNewDebuger(Debuger);
                _eepromForm.OnNewDebuger(Debuger);
                PrjManager.CurProject.OnNewDebuger(Debuger);

                Boolean bEraseEeprom = AppSettingsLoader.GetProperty("download-earse-eeprom").ToLower() == "true" ? true : false;
                if (PrjManager.CurProject.CurChip.EEPROM != null && bEraseEeprom)
                {
                    #region 检测EEPROM区域
                    // The result of CheckEeprom is read from IDEGlobal.DeviceEepromValid.
                    CheckEeprom();
                    if (!IDEGlobal.DeviceEepromValid)
                    {
                        //关闭并重新检测,防止显示多次读取失败信息
                        DebugDevice.ConnectDevice(PrjManager.CurProject.CurChip.DebugChipID);
                        // When the EEPROM cannot be read, the device is reconnected and the chip's
                        // EEPROM commands are removed from the debugger's ReadDataCommandList. No
                        // erase is sent, and the download goes on after the warning.
                        PrjManager.CurProject.CurChip.DelEepromCommand(Debuger.DebugerActuator.ReadDataCommandList);

                        MessageBox.Show("检测到设备EEPROM无法读取", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        // The EEPROM is erased only when the check passed.
                        Commands.CmdEraseEEPROM.SendForAck();
                    }
                    #endregion
                }

                Debuger.CompileConfiguration = toolStripComboBoxProjectCompileVersion.Text;

                // Dat[7] of the shared download command carries the repower-after-download flag as
                // 1 or 0 for this download.
                Commands.CmdDownload.Dat[7] = AppSettingsLoader.GetProperty("repoweron-after-download").ToLower() == "true" ? (byte)1 : (byte)0;

                Debuger.StartDownLoad();
                // Reset to 0 after the download so a later use of CmdDownload does not carry the
                // flag unless it is set again.
                Commands.CmdDownload.Dat[7] = 0;
                MessageBox.Show("下载成功", "INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);

                return;

            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show("下载失败:" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                // Runs after the returns above and after the catch, so the message form is hidden
                // in every case.
                msgFrmHide();
            }

        }
    }
}
