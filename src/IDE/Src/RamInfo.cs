/*
 * Holds one RAM area: its mode name, start, length and a Ram segment list. The list is created
 * empty and never replaced.
 */
using System.Collections.Generic;

namespace IDE.Src
{
    /// <summary>
    /// 芯片的一块RAM区域及其分段
    /// </summary>
    public class RamInfo
    {
        public string Mode { get; set; }
        public uint StartAddr { get; set; }
        public uint Length { get; set; }
        public List<Ram> Rams { get; private set; }

        public RamInfo()
        {
            Rams = new List<Ram>();
        }
    }
}
