// Stands in for UsbHID of the outside DebugService library (USB HID access to the emulator). Behind it sits the
// in-process emulator stand-in of stubs/Emulator instead of a real HID device.
using System;
using Emulator;

namespace DebugService
{
    public static class UsbHID
    {
        private const int DEFAULT_TIMEOUT = 1000;

        public static bool Connected { get; private set; }
        private static int readTimeout = DEFAULT_TIMEOUT;
        private static int writeTimeout = DEFAULT_TIMEOUT;

        /// <summary>
        /// 打开 pid/vid 对应的设备; 只有仿真器 (PID 0x57D1, VID 0x0484) 存在
        /// </summary>
        public static void UsbInit(uint pid, uint vid)
        {
            Connected = pid == EmulatorDevice.PID && vid == EmulatorDevice.VID;
        }

        public static void SetReadTimeout(int ms)
        {
            readTimeout = ms;
        }

        public static void SetWriteTimeout(int ms)
        {
            writeTimeout = ms;
        }

        /// <summary>
        /// 恢复默认超时
        /// </summary>
        public static void ResetParameters()
        {
            readTimeout = DEFAULT_TIMEOUT;
            writeTimeout = DEFAULT_TIMEOUT;
        }

        public static void Dispose()
        {
            Connected = false;
        }

        /// <summary>
        /// 写一个请求包, 读回 64 字节应答
        /// </summary>
        internal static byte[] Transfer(byte[] packet)
        {
            if (!Connected)
            {
                throw new Exception("仿真器没有连接");
            }
            return EmulatorDevice.Device.Transfer(packet);
        }
    }
}
