// Stands in for UsbCommand of the outside DebugService library: one request packet to the USB emulator and its reply.
using System;

namespace DebugService
{
    /// <summary>
    /// 仿真器命令: 请求包 [Category, Id, Dat[0..57]], 应答 64 字节读入 ReadBuf
    /// </summary>
    public class UsbCommand
    {
        public const int DAT_LEN = 58;
        public const int READ_LEN = 64;

        public byte Category { get; private set; }
        public byte Id { get; private set; }
        public string Name { get; private set; }
        public byte[] Dat { get; private set; }
        public byte[] ReadBuf { get; private set; }

        public UsbCommand(byte category, byte id, string name)
        {
            Category = category;
            Id = id;
            Name = name;
            Dat = new byte[DAT_LEN];
            ReadBuf = new byte[READ_LEN];
        }

        #region 发送
        /// <summary>
        /// 发送命令并等待应答
        /// </summary>
        public void SendForAck()
        {
            Send();
        }

        /// <summary>
        /// 发送命令并读取应答中的数据
        /// </summary>
        public void SendForData()
        {
            Send();
        }

        private void Send()
        {
            byte[] packet = new byte[2 + DAT_LEN];
            packet[0] = Category;
            packet[1] = Id;
            Array.Copy(Dat, 0, packet, 2, DAT_LEN);
            byte[] reply = UsbHID.Transfer(packet);
            if (reply == null || reply.Length < READ_LEN)
            {
                throw new Exception(string.Format("{0}:仿真器应答超时", Name));
            }
            Array.Copy(reply, ReadBuf, READ_LEN);
        }
        #endregion
    }

    /// <summary>
    /// 数据包: [0x03, dataType, Dat[0..57]]
    /// </summary>
    public class UsbDataCommand : UsbCommand
    {
        public const byte DATA_CATEGORY = 0x03;

        public UsbDataCommand(byte dataType, string name) : base(DATA_CATEGORY, dataType, name)
        {
        }
    }
}
