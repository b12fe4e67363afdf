/*
 * Holds per-device debug settings and offers static queries that ask a connected simulator,
 * through Commands and UsbHID, for its connection state, type, version and serial number. Each
 * query sends one command with SendForAck and then reads fixed offsets of that command's ReadBuf,
 * so the reply must be read before the same command is sent again. Failures are swallowed: the
 * state query yields false, type and version yield -1, and the serial query yields a one-byte zero
 * array. GetSimulatorVersionInfo chains these queries into one DeviceVersionInfo.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DebugService;
using IDE.Main;
using IDE.Src;

namespace IDE
{
    public class DebugSimulator
    {
        public int Version { get; set; }

        public int Type { get; set; }
        public bool Config { get; set; }

        public int ConfigID { get; set; }

        public bool CodeFirst { get; set; }
        public List<ConfigFixedValue> ConfigFixedValueList;

        public int ID { get; set; }
        public int Stack { get; set; }

        //default-RC生成文件，默认模式
        //indep-RC生成文件，独立模式
        //dep--RC生成文件，依赖模式
        //forbid-禁止修改RC生成文件
        public string RamMode { get; set; }
        public string SfrMode { get; set; }
        public string ConfigMode { get; set; }
        public UInt32 PCL { get; set; }
        public UInt32 PCH { get; set; }
        public int ConfigWordAddr { get; set; }

        public static DeviceVersionInfo ConnSimulatorInfo { get; set; }
        public DebugSimulator()
        {
            // Every mode starts as "default" and the list starts empty rather than null, so
            // callers can add to it at once.
            this.ConfigFixedValueList = new List<ConfigFixedValue>();
            this.RamMode = "default";
            this.SfrMode = "default";
            this.ConfigMode = "default";
        }

        public static bool GetConnectedSimulatorState()
        {
            // Stays -1 when the send or the buffer read throws, so any failure reports not
            // connected; only a positive status byte at ReadBuf[5] counts as connected.
            int state = -1;
            try
            {
                Commands.CmdQuerySimulatorConnectionState.SendForAck();
                state = (int)Commands.CmdQuerySimulatorConnectionState.ReadBuf[5];
            }
            catch (Exception)
            {
            }
            if (state > 0)
                return true;
            return false;
        }

        public static int GetConnectedSimulatorType()
        {
            int type = -1;
            try
            {
                // The long timeout is set only for this command, and ResetParameters restores the
                // defaults afterward, also when SendForAck throws.
                UsbHID.SetReadTimeout(10000);//仿真器加此命令需要6秒才能完成
                Commands.CmdQuerySimulatorType.SendForAck();
                UsbHID.ResetParameters();
                // The reply payload starts at ReadBuf[5] and holds the type as four little-endian
                // bytes: bytes 0x01, 0x02, 0x00, 0x00 at offsets 5 to 8 give 0x00000201, which is
                // 513.
                type = (int)Commands.CmdQuerySimulatorType.ReadBuf[5 + 3];
                type <<= 8;
                type |= (int)Commands.CmdQuerySimulatorType.ReadBuf[5 + 2];
                type <<= 8;
                type |= (int)Commands.CmdQuerySimulatorType.ReadBuf[5 + 1];
                type <<= 8;
                type |= (int)Commands.CmdQuerySimulatorType.ReadBuf[5 + 0];
            }
            catch (Exception)
            {
                UsbHID.ResetParameters();
            }
            return type;
        }

        public static int GetConnectedSimulatorVer()
        {
            int ver = -1;
            try
            {
                UsbHID.SetReadTimeout(10000);//仿真器加此命令需要6秒才能完成
                Commands.CmdQuerySimulatorVer.SendForAck();
                UsbHID.ResetParameters();
                // Same four-byte little-endian decode as the type query, starting at ReadBuf[5];
                // on any failure the result stays -1.
                ver = (int)Commands.CmdQuerySimulatorVer.ReadBuf[5 + 3];
                ver <<= 8;
                ver |= (int)Commands.CmdQuerySimulatorVer.ReadBuf[5 + 2];
                ver <<= 8;
                ver |= (int)Commands.CmdQuerySimulatorVer.ReadBuf[5 + 1];
                ver <<= 8;
                ver |= (int)Commands.CmdQuerySimulatorVer.ReadBuf[5 + 0];
            }
            catch (Exception)
            {
                UsbHID.ResetParameters();
            }
            return ver;
        }
        
        public static byte[] GetConnectedSimulatorSerialNumber(int id = 65535)
        {
            int length = 0;
            byte[] serial = new byte[1];
            try
            {
                // The id is sent low byte first in Dat[0] and Dat[1]; the default 65535 fills both
                // with 0xFF.
                Commands.CmdReadSimulatorSerial.Dat[0] = (byte)((id) & 0xff);
                Commands.CmdReadSimulatorSerial.Dat[1] = (byte)(((id) >> 8) & 0xff);
                Commands.CmdReadSimulatorSerial.SendForAck();
                // Thirty bytes are copied starting at ReadBuf[9]. If the send throws, the caller
                // gets the initial one-byte zero array; if the copy throws partway, the partly
                // filled 30-byte array is returned.
                length = 30;
                serial = new byte[length];
                for (int i = 0; i < length; i++)
                {
                    serial[i] = Commands.CmdReadSimulatorSerial.ReadBuf[9 + i];
                }
            }
            catch (Exception)
            {
            }
            return serial;
        }

        public static DeviceVersionInfo GetSimulatorVersionInfo()
        {
            DeviceVersionInfo info = new DeviceVersionInfo();
            info.Type = GetConnectedSimulatorType();
            info.Version = GetConnectedSimulatorVer();
            // Builds the version text from the version command object at offset 9, after
            // GetConnectedSimulatorVer on the line above has sent that command, so these two lines
            // must stay in this order.
            info.VersionString = Commands.GetCmdString(Commands.CmdQuerySimulatorVer, 9);
            StringBuilder sb = new StringBuilder();
            // Uses the default id 65535; the raw bytes are turned into text by
            // IDEGlobal.GetAsciiString and then logged.
            byte[] serialNumber = GetConnectedSimulatorSerialNumber();
            sb.AppendFormat("{0}", IDEGlobal.GetAsciiString(serialNumber));
            info.SerialNumber = sb.ToString();
            IDEGlobal.DebugOutput(string.Format("dev serial number:{0}", info.SerialNumber));
            return info;
        }
    }
}
