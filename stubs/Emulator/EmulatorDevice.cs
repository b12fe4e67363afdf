// Stand-in for the hardware USB emulator (PID 0x57D1, VID 0x0484) that DebugService.UsbHID talks to. It answers every
// command of the IDE's Commands.cs from its own memory (code words, data space, EEPROM, config words, PC, breakpoints,
// running flag, current chip id), in the reply layouts DebugDevice.cs, DebugSimulator.cs and FormMain.Device.cs read.
// It executes no instructions: STEP moves PC to the next code address, RUN stops at the next breakpoint after PC.
using System;
using System.Collections.Generic;
using System.Text;

namespace Emulator
{
    public class EmulatorDevice
    {
        public const uint PID = 0x57D1;
        public const uint VID = 0x0484;

        #region 协议常量
        private const byte CAT_REQUEST = 0x01;
        private const byte CAT_ACK = 0x02;
        private const byte CAT_DATA = 0x03;
        private const byte ACK_OK = 0x01;
        private const int DAT_LEN = 58;
        private const int REPLY_LEN = 64;
        private const int MAX_BREAKPOINT = 28;

        private const byte CMD_PROGRAM_DOWNLOAD = 0xA0;
        private const byte CMD_SET_BREAKPOINT = 0xA1;
        private const byte CMD_STEP = 0xA2;
        private const byte CMD_RUN = 0xA3;
        private const byte CMD_RUN_TO_ADDR = 0xA4;
        private const byte CMD_READ_RAM = 0xA6;
        private const byte CMD_QUERY_STOP = 0xA7;
        private const byte CMD_PAUSE = 0xA9;
        private const byte CMD_RESET = 0xAA;
        private const byte CMD_WRITE_RAM = 0xAB;
        private const byte CMD_READ_DEVICE_VER = 0xAC;
        private const byte CMD_QUERY_SIMULATOR_CONNECT_STATE = 0xAE;
        private const byte CMD_QUERY_DEVICE_TYPE = 0xAF;
        private const byte CMD_READ_DEVICE_SERIAL = 0xB0;
        private const byte CMD_READCODE = 0xB1;
        private const byte CMD_DOWNLOAD_CHIPCONFIG = 0xB3;
        private const byte CMD_WRITE_PC = 0xB6;
        private const byte CMD_READ_PC = 0xBA;
        private const byte CMD_QUERY_SIMULATOR_TYPE = 0xBD;
        private const byte CMD_QUERY_SIMULATOR_VER = 0xBE;
        private const byte CMD_READ_EE = 0xC2;
        private const byte CMD_WRITE_EE = 0xC3;
        private const byte CMD_READ_SIMULATOR_SERIAL = 0xC4;
        private const byte CMD_ERASE_EE = 0xC5;

        private const byte DAT_TYPE_CODE = 0x01;
        private const byte DAT_TYPE_EEPROM = 0x1D;
        #endregion

        #region 设备身份
        public const int DEVICE_TYPE = 2;
        public const int DEVICE_VERSION = 1;
        public const int SIMULATOR_TYPE = 16;
        public const int SIMULATOR_VERSION = 1;
        public const string DEVICE_VERSION_TEXT = "EMU-DEV V1.0";
        public const string SIMULATOR_VERSION_TEXT = "EMU-SIM V1.0";
        private static readonly byte[] DEVICE_SERIAL = { 0x48, 0x53, 0x45, 0x4D, 0x55, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x01 };
        private const string SIMULATOR_SERIAL = "HSEMU-SIM-00000000000000000001";     // 30 个 ASCII 字符
        private static readonly byte[] DEVICE_TYPE_HEADER = { 0x00, 0x25, 0xDA, 0x02, 0x01 };
        private static readonly byte[] NEW_DEVICE_MARKER = { 0xCC, 0x21, 0x43, 0xCC };
        #endregion

        /// <summary>
        /// 进程内唯一的仿真器
        /// </summary>
        public static EmulatorDevice Device { get; } = new EmulatorDevice();

        #region 设备存储
        public ushort[] Code { get; private set; }          // 代码字
        public byte[] Data { get; private set; }            // 数据空间 (RAM 与 SFR)
        public byte[] Eeprom { get; private set; }
        public ushort[] ConfigWords { get; private set; }
        public uint PC { get; private set; }
        public List<uint> Breakpoints { get; private set; }
        public bool Running { get; private set; }
        public int ChipId { get; private set; }             // 当前仿真的芯片 id
        #endregion

        // 正在接收的数据包 (下载代码或写 EEPROM)
        private byte pendingType;
        private int pendingOffset;
        private int pendingAddr;
        private int pendingLength;

        private EmulatorDevice()
        {
            Code = new ushort[65536];
            Data = new byte[65536];
            Eeprom = new byte[65536];
            ConfigWords = new ushort[DAT_LEN / 2];
            Breakpoints = new List<uint>();
            Fill(Code, 0xFFFF);
            Fill(Eeprom, 0xFF);
        }

        /// <summary>
        /// 处理一个请求包 [category, id, dat[0..57]], 返回 64 字节应答
        /// </summary>
        public byte[] Transfer(byte[] packet)
        {
            byte category = packet[0];
            byte id = packet[1];
            byte[] dat = new byte[DAT_LEN];
            Array.Copy(packet, 2, dat, 0, Math.Min(DAT_LEN, packet.Length - 2));
            byte[] reply = new byte[REPLY_LEN];
            reply[0] = CAT_ACK;
            reply[1] = id;
            reply[2] = ACK_OK;
            if (category == CAT_DATA)
            {
                OnDataPacket(id, dat);
            }
            else if (category == CAT_REQUEST)
            {
                OnCommand(id, dat, reply);
            }
            return reply;
        }

        #region 命令处理
        private void OnCommand(byte id, byte[] dat, byte[] reply)
        {
            int addr = dat[0] | (dat[1] << 8);
            int len = Math.Min(dat[2] | (dat[3] << 8), DAT_LEN);
            switch (id)
            {
                case CMD_PROGRAM_DOWNLOAD:
                    Fill(Code, 0xFFFF);
                    BeginData(DAT_TYPE_CODE, addr, dat[2] | (dat[3] << 8) | (dat[4] << 16) | (dat[5] << 24));
                    PC = 0;
                    Running = false;
                    break;
                case CMD_DOWNLOAD_CHIPCONFIG:
                    int count = Math.Min((int)dat[0], ConfigWords.Length);
                    for (int i = 0; i < count; i++)
                    {
                        ConfigWords[i] = (ushort)(dat[1 + 2 * i] | (dat[2 + 2 * i] << 8));
                    }
                    break;
                case CMD_SET_BREAKPOINT:
                    Breakpoints.Clear();
                    for (int i = 0; i < Math.Min((int)dat[0], MAX_BREAKPOINT); i++)
                    {
                        Breakpoints.Add((uint)(dat[1 + 2 * i] | (dat[2 + 2 * i] << 8)));
                    }
                    break;
                case CMD_RESET:
                    PC = 0;
                    Running = false;
                    break;
                case CMD_STEP:
                    PC = NextCodeAddress(PC);
                    Running = false;
                    break;
                case CMD_RUN:
                    Run();
                    break;
                case CMD_PAUSE:
                    Running = false;
                    break;
                // RUN_TO_ADDR puts PC on the address at once and reports the device stopped; the
                // hardware gets there by running the program.
                case CMD_RUN_TO_ADDR:
                    PC = (uint)addr;
                    Running = false;
                    break;
                case CMD_READ_PC:
                    reply[5] = (byte)PC;
                    reply[6] = (byte)(PC >> 8);
                    break;
                case CMD_WRITE_PC:
                    PC = (uint)addr;
                    break;
                case CMD_QUERY_STOP:
                    reply[5] = (byte)(Running ? 0 : 1);
                    break;
                // Nothing writes Data except WRITE_RAM, because no instruction runs here, so RAM
                // and SFR reads after a STEP or RUN return what the host last wrote; on the
                // hardware, running code changes them.
                case CMD_READ_RAM:
                    for (int i = 0; i < len; i++)
                    {
                        reply[6 + i] = Data[(addr + i) & 0xFFFF];
                    }
                    break;
                case CMD_WRITE_RAM:
                    for (int i = 0; i < Math.Min(len, DAT_LEN - 4); i++)
                    {
                        Data[(addr + i) & 0xFFFF] = dat[4 + i];
                    }
                    break;
                case CMD_READ_EE:
                    for (int i = 0; i < len; i++)
                    {
                        reply[6 + i] = Eeprom[(addr + i) & 0xFFFF];
                    }
                    break;
                case CMD_WRITE_EE:
                    BeginData(DAT_TYPE_EEPROM, addr, dat[2] | (dat[3] << 8) | (dat[4] << 16) | (dat[5] << 24));
                    break;
                case CMD_ERASE_EE:
                    Fill(Eeprom, 0xFF);
                    break;
                case CMD_READCODE:
                    // addr 为字地址, len 为字节数 (每字低字节在前)
                    for (int i = 0; i < len; i++)
                    {
                        ushort word = Code[(addr + i / 2) & 0xFFFF];
                        reply[6 + i] = (byte)((i & 1) == 0 ? word : word >> 8);
                    }
                    break;
                case CMD_QUERY_DEVICE_TYPE:
                    Array.Copy(DEVICE_TYPE_HEADER, reply, DEVICE_TYPE_HEADER.Length);
                    PutInt(reply, 5, DEVICE_TYPE);
                    reply[9] = (byte)(SwitchChip(addr) ? 1 : 0);
                    Array.Copy(NEW_DEVICE_MARKER, 0, reply, 53, NEW_DEVICE_MARKER.Length);
                    break;
                case CMD_READ_DEVICE_VER:
                    PutInt(reply, 5, DEVICE_VERSION);
                    PutText(reply, 9, DEVICE_VERSION_TEXT);
                    break;
                case CMD_READ_DEVICE_SERIAL:
                    Array.Copy(DEVICE_SERIAL, 0, reply, 9, DEVICE_SERIAL.Length);
                    break;
                case CMD_QUERY_SIMULATOR_TYPE:
                    PutInt(reply, 5, SIMULATOR_TYPE);
                    break;
                case CMD_QUERY_SIMULATOR_VER:
                    PutInt(reply, 5, SIMULATOR_VERSION);
                    PutText(reply, 9, SIMULATOR_VERSION_TEXT);
                    break;
                case CMD_READ_SIMULATOR_SERIAL:
                    PutText(reply, 9, SIMULATOR_SERIAL);
                    break;
                case CMD_QUERY_SIMULATOR_CONNECT_STATE:
                    reply[5] = 1;
                    break;
                default:
                    // 其它命令 (FPGA 配置等) 只应答
                    break;
            }
        }

        /// <summary>
        /// 数据包: 写入 DOWNLOAD / WRITE_EE 之后等待的数据
        /// </summary>
        private void OnDataPacket(byte dataType, byte[] dat)
        {
            if (dataType != pendingType || pendingOffset >= pendingLength)
            {
                return;
            }
            int n = Math.Min(DAT_LEN, pendingLength - pendingOffset);
            for (int i = 0; i < n; i++, pendingOffset++)
            {
                if (pendingType == DAT_TYPE_CODE)
                {
                    int wordAddr = (pendingAddr + pendingOffset / 2) & 0xFFFF;
                    if ((pendingOffset & 1) == 0)
                    {
                        Code[wordAddr] = (ushort)((Code[wordAddr] & 0xFF00) | dat[i]);
                    }
                    else
                    {
                        Code[wordAddr] = (ushort)((Code[wordAddr] & 0x00FF) | (dat[i] << 8));
                    }
                }
                else
                {
                    Eeprom[(pendingAddr + pendingOffset) & 0xFFFF] = dat[i];
                }
            }
        }

        private void BeginData(byte dataType, int addr, int length)
        {
            pendingType = dataType;
            pendingAddr = addr;
            pendingLength = length;
            pendingOffset = 0;
        }
        #endregion

        #region 运行控制
        /// <summary>
        /// 芯片 id 不为 0 且与当前不同时切换 (应答 1), 下一次查询应答 0
        /// </summary>
        private bool SwitchChip(int chipId)
        {
            if (chipId == 0 || chipId == ChipId)
            {
                return false;
            }
            ChipId = chipId;
            PC = 0;
            Running = false;
            return true;
        }

        /// <summary>
        /// 运行: 停在 PC 之后的下一个断点; 没有断点时一直运行直到暂停
        /// </summary>
        private void Run()
        {
            if (Breakpoints.Count == 0)
            {
                Running = true;
                return;
            }
            uint best = Breakpoints[0];
            uint bestDistance = uint.MaxValue;
            foreach (uint bp in Breakpoints)
            {
                uint distance = (bp - PC - 1) & 0xFFFF;
                if (distance < bestDistance)
                {
                    best = bp;
                    bestDistance = distance;
                }
            }
            PC = best;
            Running = false;
        }

        /// <summary>
        /// PC 之后的下一个非擦除 (0xFFFF, 0x3FFF) 代码字地址 (回绕); 没有代码时为 PC+1
        /// </summary>
        private uint NextCodeAddress(uint pc)
        {
            for (uint i = 1; i <= Code.Length; i++)
            {
                uint addr = (pc + i) & 0xFFFF;
                if (Code[addr] != 0xFFFF && Code[addr] != 0x3FFF)
                {
                    return addr;
                }
            }
            return (pc + 1) & 0xFFFF;
        }
        #endregion

        #region 辅助
        private static void PutInt(byte[] buf, int offset, int value)
        {
            buf[offset] = (byte)value;
            buf[offset + 1] = (byte)(value >> 8);
            buf[offset + 2] = (byte)(value >> 16);
            buf[offset + 3] = (byte)(value >> 24);
        }

        private static void PutText(byte[] buf, int offset, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            Array.Copy(bytes, 0, buf, offset, bytes.Length);
        }

        private static void Fill(ushort[] array, ushort value)
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = value;
            }
        }

        private static void Fill(byte[] array, byte value)
        {
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = value;
            }
        }
        #endregion
    }
}
