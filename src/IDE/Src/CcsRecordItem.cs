/*
 * Plain data holder for one configuration entry's address, name, destination and integer value.
 */
namespace IDE.Src
{
    /// <summary>
    /// 配置项写入CCS文件的记录:地址,名字,目标和值
    /// </summary>
    public class CcsRecordItem
    {
        public uint Addr { get; set; }
        public string Name { get; set; }
        public string Destination { get; set; }
        public int Value { get; set; }
    }
}
