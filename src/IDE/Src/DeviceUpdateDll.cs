/*
 * Holds status-code constants and declares four entry points of the native HsEmulatorLibrary.dll.
 * Each entry point returns a uint and takes byte or uint arrays as caller-allocated buffers.
 */
using System.Runtime.InteropServices;
namespace IDE.Src
{
    public class DeviceUpdateDll
    {
        /// <summary>
        /// 状态码头四位，返回结果尾四位
        /// </summary>
        public const int BIN_FILE_UPDATE_SUCCESS = 0x1000;              // 芯片升级成功
        public const int RBF_FILE_UPDATE_SUCCESS = 0x2000;              // RBF文件烧录成功
        public const int BIN_FILE_SECTOR_WRITE_START = 0x00EE;          // 写Flash SECTOR
        public const int BIN_FILE_SECTOR_ERASE_START = 0x00FF;          // 擦除新的扇区
        public const int BIN_FILE_PARAMETER_DEAL_OK = 0x00F0;
        public const int BIN_FILE_LENGTH_CHECK_FAIL = 0x0010;           // BIN文件长度检测失败(文件长度异常)
        /// <summary>
        /// The four failure codes share the low twelve bits 0xFFF and differ only in the top four
        /// bits. The two success codes have zero low bits.
        /// </summary>
        public const int COMMAND_RESPONSE_PARAMETER_FAILURE = 0x1FFF;   // 指令应答参数异常
        public const int EMULATOR_DEVICE_OPEN_FAILURE = 0x2FFF;         // 仿真器初始化发送 ReadVersion指令执行失败 (下载BIN文件时)
        public const int EMULATOR_FILE_LENGTH_CHECK_FAILURE = 0x3FFF;   // 仿真器正式接收文件之前对文件长度进行检测发送StartEnterApp 执行失败(下载BIN文件时)
        public const int EMULATOR_DEVICE_FILE_DEAL_FAILURE = 0x4FFF;    // 仿真器处理文件完毕后发送 下载完成命令执行失败(下载BIN文件时)

        /// <summary>
        /// The DLL is resolved on the first call to one of these methods, not when the class loads.
        /// A missing library or entry point therefore surfaces at that call as DllNotFoundException
        /// or EntryPointNotFoundException.
        /// </summary>
        [DllImport("HsEmulatorLibrary.dll", CharSet = CharSet.Ansi, EntryPoint = "HS_EmulatorGetstate")]
        public static extern uint HS_EmulatorGetstate();

        [DllImport("HsEmulatorLibrary.dll", CharSet = CharSet.Ansi, EntryPoint = "GetCurEmulatorBinVersion")]
        public static extern uint GetCurEmulatorBinVersion(byte[] fileBuffer, uint[] idVerBuffer);

        [DllImport("HsEmulatorLibrary.dll", CharSet = CharSet.Ansi, EntryPoint = "HS_EmulatorUpdateMcuBin")]
        public static extern uint HS_EmulatorUpdateMcuBin(byte[] fileBuffer, uint fileAddr, uint fileLength, ushort deviceID, byte binVersion, byte reset);

        /// <summary>
        /// The argument order differs from HS_EmulatorUpdateMcuBin: the address (a single byte
        /// here) and the length come first and the buffer comes last, so each call must follow its
        /// own signature exactly.
        /// </summary>
        [DllImport("HsEmulatorLibrary.dll", CharSet = CharSet.Ansi, EntryPoint = "HS_EmulatorUpdateFpgaRbf")]
        public static extern uint HS_EmulatorUpdateFpgaRbf(byte fileAddr, uint fileLength, byte[] fileBuffer);

    }
}
