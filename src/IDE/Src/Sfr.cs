/*
 * Holds one special function register, or one bit when kept in another Sfr's Bits list. Bits
 * starts empty and can't be replaced from outside, so callers add to it in place.
 */
using System.Collections.Generic;

namespace IDE.Src
{
    /// <summary>
    /// 特殊功能寄存器;作为位时Addr是位的偏移,读写地址和bank取自所属寄存器
    /// </summary>
    public class Sfr
    {
        public string Name { get; set; }
        public int Addr { get; set; }
        public int ReadAddr { get; set; }
        public int WriteAddr { get; set; }
        public int ValueAddr { get; set; }
        public bool AddrVisable { get; set; }
        public int Bank { get; set; }
        public List<Sfr> Bits { get; private set; }

        public Sfr()
        {
            Bits = new List<Sfr>();
        }
    }
}
