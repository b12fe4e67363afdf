/*
 * Holds one RAM segment as settable ints and a flag. Nothing here checks values, so callers keep
 * them consistent.
 */
namespace IDE.Src
{
    /// <summary>
    /// RAM的一个分段:起始地址,大小,读写地址,值地址,是否可见以及所在的bank
    /// </summary>
    public class Ram
    {
        public int StartAddr { get; set; }
        public int Size { get; set; }
        public int ReadStartAddr { get; set; }
        public int WriteStartAddr { get; set; }
        public int ValueAddr { get; set; }
        public bool Visable { get; set; }
        public int Bank { get; set; }
    }
}
