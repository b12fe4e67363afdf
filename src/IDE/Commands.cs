/*
 * Gathers the byte values of a USB debugging protocol and a set of prebuilt command descriptors
 * made from them, plus a helper that reads a zero-terminated ASCII string out of a command's
 * receive buffer. The CMD_ID values identify commands and acknowledgements, and the DAT_TYPE
 * values tag data packets. Each static UsbCommand or UsbDataCommand pairs one of these values with
 * a text label. The descriptors are single shared instances created once with the class, so other
 * code, such as the debugger setup, passes the same objects around instead of building its own.
 */
using DebugService;
using System.Text;
namespace IDE
{
    public static class Commands
    {
        /// <summary>
        /// Command and acknowledgement ids; the numbering skips values such as 0xB4, 0xB5 and 0xB7.
        /// The ids also share byte values with the DAT_TYPE tags below (0x01 is both CMD_ID_ACK_OK
        /// and DAT_TYPE_CODE), so a lone byte cannot be placed without knowing which field it came
        /// from.
        /// </summary>
        public const byte CMD_ID_ACK_OK = 0X01;
        public const byte CMD_ID_ACK_NG = 0X02;
        public const byte CMD_ID_PROGRAM_DOWNLOAD = 0XA0;
        public const byte CMD_ID_SET_BREAKPOINT = 0XA1;
        public const byte CMD_ID_STEP = 0XA2;
        public const byte CMD_ID_RUN = 0XA3;
        public const byte CMD_ID_RUN_TO_ADDR = 0XA4;
        public const byte CMD_ID_STEP_OUT = 0XA5;
        public const byte CMD_ID_READ_RAM = 0XA6;
        public const byte CMD_ID_QUERY_STOP = 0XA7;
        public const byte CMD_ID_FIRMWAER_UPDATE = 0XA8;
        public const byte CMD_ID_PAUSE = 0XA9;
        public const byte CMD_ID_RESET = 0XAA;
        public const byte CMD_ID_WRITE_RAM = 0XAB;
        public const byte CMD_ID_READ_DEVICE_VER = 0XAC;
        public const byte CMD_ID_READ_CHIP_VER = 0XAD;
        public const byte CMD_ID_QUERY_SIMULATOR_CONNECT_STATE = 0XAE;
        public const byte CMD_ID_QUERY_DEVICE_TYPE = 0XAF;
        public const byte CMD_ID_READ_DEVICE_SERIAL = 0XB0;
        public const byte CMD_ID_READCODE = 0XB1;
        public const byte CMD_ID_ERASE_FLASH = 0XB2;
        public const byte CMD_ID_DOWNLOAD_CHIPCONFIG = 0XB3;
        public const byte CMD_ID_WRITE_PC = 0XB6;
        public const byte CMD_ID_FPGA_CONFIG = 0XB8;
        public const byte CMD_ID_READ_PC = 0XBA;
        public const byte CMD_ID_WRITE_DATA = 0XBB;
        public const byte CMD_ID_QUERY_SIMULATOR_TYPE = 0XBD;
        public const byte CMD_ID_QUERY_SIMULATOR_VER = 0XBE;
        public const byte CMD_ID_RUN_TO_CUR_AND_STEP = 0XBF;
        public const byte CMD_ID_READ_EE = 0XC2;
        public const byte CMD_ID_WRITE_EE = 0XC3;
        public const byte CMD_ID_READ_SIMULATOR_SERIAL = 0XC4;
        public const byte CMD_ID_ERASE_EE = 0XC5;
        public const byte CMD_ID_DOWNLOAD_DEV_CFG = 0XC6;
        public const byte CMD_ID_READ_DEV_CFG = 0XC7;
        public const byte CMD_ID_DOWNLOAD_DEV_CFG_START = 0XC8;
        public const byte CMD_ID_DOWNLOAD_DEV_CFG_END = 0XC9;
        public const byte CMD_ID_READ_DEV_CFG_START = 0XCA;
        public const byte CMD_ID_READ_DEV_CFG_END = 0XCB;
        public const byte USB_DATA_LEN = 58;
        /// <summary>
        /// Data-packet type tags form their own numbering, separate from the CMD_ID values, and
        /// jump from 0x03 to 0x17.
        /// </summary>
        public const byte DAT_TYPE_CODE = 0X01;
        public const byte DAT_TYPE_RAM_DAT = 0X02;
        public const byte DAT_TYPE_FIREWARE_DAT = 0x03;
        public const byte DAT_TYPE_READ_CODE_DAT = 0x17;
        public const byte DAT_TYPE_IDATA = 0x18;
        public const byte DAT_TYPE_XDATA = 0x19;
        public const byte DAT_TYPE_SFR = 0x1A;
        public const byte DAT_TYPE_PC = 0x1B;
        public const byte DAT_TYPE_DATA = 0x1C;
        public const byte DAT_TYPE_EEPROM = 0x1D;
        public const byte DAT_TYPE_DEV_CFG = 0x1E;

        /// <summary>
        /// Reads the text that starts at offset in cmd.ReadBuf. It counts bytes until the first
        /// zero byte or the end of the buffer, then decodes exactly that many bytes as ASCII, so
        /// the terminator is never included. For ReadBuf {0x41, 0x42, 0x00, 0x43} and offset 0, the
        /// count stops at 2 and the result is "AB".
        /// </summary>
        public static string GetCmdString(UsbCommand cmd, int offset)
        {
            int len = 0;
            // An offset equal to the buffer length skips the loop and yields an empty string. A
            // larger offset makes GetString throw ArgumentOutOfRangeException, and a negative one
            // makes the first index throw IndexOutOfRangeException.
            for (int i = offset; i < cmd.ReadBuf.Length; i++)
            {
                if (cmd.ReadBuf[i] == 0)
                {
                    // Stopping at the first zero treats the field as zero-terminated; bytes after
                    // it, such as 0x43 in the example, are ignored.
                    break;
                }
                len++;
            }
            // Encoding.ASCII turns any byte above 0x7F into '?', so non-ASCII bytes do not come
            // back unchanged.
            return Encoding.ASCII.GetString(cmd.ReadBuf, offset, len);

        }

        #region 仿真器命令定义
        /// <summary>
        /// Every debugger command descriptor here passes 0x01 as its first argument, while the two
        /// acknowledgements below pass 0x02. These are plain public static fields, so assigning a
        /// new object to one changes it for every later reader.
        /// </summary>
        public static UsbCommand CmdReset = new UsbCommand(0x01, Commands.CMD_ID_RESET, "复位");
        public static UsbCommand CmdDownload = new UsbCommand(0x01, Commands.CMD_ID_PROGRAM_DOWNLOAD, "下载");
        public static UsbCommand CmdSetBreakpoint = new UsbCommand(0x01, Commands.CMD_ID_SET_BREAKPOINT, "断点");
        public static UsbCommand CmdStep = new UsbCommand(0x01, Commands.CMD_ID_STEP, "单步");
        public static UsbCommand CmdRun = new UsbCommand(0x01, Commands.CMD_ID_RUN, "运行");
        public static UsbCommand CmdReadCode = new UsbCommand(0x01, Commands.CMD_ID_READCODE, "读代码");
        public static UsbCommand CmdWriteData = new UsbCommand(0x01, Commands.CMD_ID_WRITE_DATA, "写数据");
        public static UsbCommand CmdWritePC = new UsbCommand(0x01, Commands.CMD_ID_WRITE_PC, "写PC");
        public static UsbCommand CmdReadPC = new UsbCommand(0x01, Commands.CMD_ID_READ_PC, "读PC");
        public static UsbCommand CmdFPGAConfig = new UsbCommand(0x01, Commands.CMD_ID_FPGA_CONFIG, "FPGA配置");
        public static UsbCommand CmdRunToAddr = new UsbCommand(0x01, Commands.CMD_ID_RUN_TO_ADDR, "运行到光标处");
        public static UsbCommand CmdQueryState = new UsbCommand(0x01, Commands.CMD_ID_QUERY_STOP, "查询状态");
        public static UsbCommand CmdRunToCurAndStep = new UsbCommand(0x01, Commands.CMD_ID_RUN_TO_CUR_AND_STEP, "运行到光标处并且单步");
        public static UsbCommand CmdPause = new UsbCommand(0x01, Commands.CMD_ID_PAUSE, "暂停");
        public static UsbCommand CmdDownloadChipConfig = new UsbCommand(0x01, Commands.CMD_ID_DOWNLOAD_CHIPCONFIG, "下载配置字");
        public static UsbCommand CmdReadEEPROM = new UsbCommand(0x01, Commands.CMD_ID_READ_EE, "读EEPROM");
        public static UsbCommand CmdWriteEEPROM = new UsbCommand(0x01, Commands.CMD_ID_WRITE_EE, "写EEPROM");
        public static UsbCommand CmdEraseEEPROM = new UsbCommand(0x01, Commands.CMD_ID_ERASE_EE, "EEPROM擦除");
        public static UsbCommand CmdReadData = new UsbCommand(0x01, Commands.CMD_ID_READ_RAM, "读RAM");
        public static UsbCommand CmdWriteRam = new UsbCommand(0x01, Commands.CMD_ID_WRITE_RAM, "写RAM");
        public static UsbCommand CmdQuerySimulatorConnectionState = new UsbCommand(0x01, Commands.CMD_ID_QUERY_SIMULATOR_CONNECT_STATE, "查询仿真器连接状态");
        public static UsbCommand CmdReadSimulatorSerial = new UsbCommand(0x01, Commands.CMD_ID_READ_SIMULATOR_SERIAL, "读取仿真器序列号");
        public static UsbCommand CmdQuerySimulatorType = new UsbCommand(0x01, Commands.CMD_ID_QUERY_SIMULATOR_TYPE, "读取仿真器类型");
        public static UsbCommand CmdQuerySimulatorVer = new UsbCommand(0x01, Commands.CMD_ID_QUERY_SIMULATOR_VER, "读取仿真器版本");
        public static UsbCommand CmdReadDeviceSerial = new UsbCommand(0x01, Commands.CMD_ID_READ_DEVICE_SERIAL, "读取设备序列号");
        public static UsbCommand CmdReadDeviceVersion = new UsbCommand(0x01, Commands.CMD_ID_READ_DEVICE_VER, "读取设备版本");
        public static UsbCommand CmdReadDeviceType = new UsbCommand(0x01, Commands.CMD_ID_QUERY_DEVICE_TYPE, "读取设备类型");
        public static UsbCommand CmdDownloadDeviceConfigInfoStart = new UsbCommand(0x01, Commands.CMD_ID_DOWNLOAD_DEV_CFG_START, "开始下载设备配置信息");
        public static UsbCommand CmdDownloadDeviceConfigInfo = new UsbCommand(0x01, Commands.CMD_ID_DOWNLOAD_DEV_CFG, "下载设备配置信息");
        public static UsbCommand CmdDownloadDeviceConfigInfoEnd = new UsbCommand(0x01, Commands.CMD_ID_DOWNLOAD_DEV_CFG_END, "下载设备配置信息结束");
        public static UsbCommand CmdReadDeviceConfigInfoStart = new UsbCommand(0x01, Commands.CMD_ID_READ_DEV_CFG_START, "开始读取设备配置信息");
        public static UsbCommand CmdReadDeviceConfigInfo = new UsbCommand(0x01, Commands.CMD_ID_READ_DEV_CFG, "读取设备配置信息");
        public static UsbCommand CmdReadDeviceConfigInfoEnd = new UsbCommand(0x01, Commands.CMD_ID_READ_DEV_CFG_END, "读取设备配置信息结束");
        public static UsbCommand CmdAckOK = new UsbCommand(0x02, Commands.CMD_ID_ACK_OK, "OK");
        /// <summary>
        /// The NG acknowledgement carries CMD_ID_ACK_NG (0x02), so it is told from OK by its id.
        /// </summary>
        public static UsbCommand CmdAckNG = new UsbCommand(0x02, Commands.CMD_ID_ACK_NG, "NG");

        /// <summary>
        /// Data-packet descriptors keyed by the DAT_TYPE tags.
        /// </summary>
        public static UsbDataCommand DatCmdCode = new UsbDataCommand(Commands.DAT_TYPE_CODE, "程序数据");
        /// <summary>
        /// Only four DAT_TYPE tags get a descriptor here; tags such as DAT_TYPE_IDATA or
        /// DAT_TYPE_PC have constants but no UsbDataCommand in this class.
        /// </summary>
        public static UsbDataCommand DatCmdData = new UsbDataCommand(Commands.DAT_TYPE_RAM_DAT, "Data 数据");
        public static UsbDataCommand DatCmdCodeRead = new UsbDataCommand(Commands.DAT_TYPE_READ_CODE_DAT, "读取的程序数据");
        public static UsbDataCommand DatCmdEEPROMData = new UsbDataCommand(Commands.DAT_TYPE_EEPROM, "EEPROM数据");
        #endregion
    }
}
