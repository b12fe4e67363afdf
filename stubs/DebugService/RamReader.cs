// Stands in for RamReader of the outside DebugService library: the data space and EEPROM values read while debugging.
namespace DebugService
{
    public class RamReader
    {
        private const byte CMD_ID_READ_RAM = 0xA6;
        private const byte CMD_ID_READ_EE = 0xC2;
        private const int SPACE_SIZE = 65536;

        public byte[] Data { get; private set; }     // 数据空间 (RAM 与 SFR)
        public byte[] Eeprom { get; private set; }
        public UsbCommand CmdWriteRam { get; set; }

        public RamReader()
        {
            Data = new byte[SPACE_SIZE];
            Eeprom = new byte[SPACE_SIZE];
        }

        /// <summary>
        /// 写一个字节到仿真器数据空间
        /// </summary>
        public void WriteRam(int addr, byte value)
        {
            CmdWriteRam.Dat[0] = (byte)addr;
            CmdWriteRam.Dat[1] = (byte)(addr >> 8);
            CmdWriteRam.Dat[2] = 1;
            CmdWriteRam.Dat[3] = 0;
            CmdWriteRam.Dat[4] = value;
            CmdWriteRam.SendForAck();
            Data[addr & 0xFFFF] = value;
        }

        /// <summary>
        /// 把读命令 (READ_RAM / READ_EE) 的应答数据填入 Data / Eeprom
        /// </summary>
        public void Fill(UsbCommand readCmd)
        {
            byte[] dest;
            if (readCmd.Id == CMD_ID_READ_RAM)
            {
                dest = Data;
            }
            else if (readCmd.Id == CMD_ID_READ_EE)
            {
                dest = Eeprom;
            }
            else
            {
                return;
            }
            int addr = readCmd.Dat[0] | (readCmd.Dat[1] << 8);
            int len = readCmd.Dat[2] | (readCmd.Dat[3] << 8);
            if (len > UsbCommand.DAT_LEN)
            {
                len = UsbCommand.DAT_LEN;
            }
            for (int i = 0; i < len; i++)
            {
                dest[(addr + i) & 0xFFFF] = readCmd.ReadBuf[6 + i];
            }
        }
    }
}
