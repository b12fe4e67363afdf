/*
 * Plain data holder for one fixed configuration field: word index, bit width, bit offset and
 * value.
 */
namespace IDE.Src
{
    /// <summary>
    /// 仿真器固定的配置位:配置字序号,位宽,偏移和值
    /// </summary>
    public class ConfigFixedValue
    {
        public int index { get; set; }
        public int width { get; set; }
        public int offset { get; set; }
        public int value { get; set; }
    }
}
