/*
 * Groups Sfr entries under a mode name. The list starts empty, and callers fill it in place.
 */
using System.Collections.Generic;

namespace IDE.Src
{
    /// <summary>
    /// 一组特殊功能寄存器
    /// </summary>
    public class SfrInfo
    {
        public string Mode { get; set; }
        public List<Sfr> Sfrs { get; private set; }

        public SfrInfo()
        {
            Sfrs = new List<Sfr>();
        }
    }
}
