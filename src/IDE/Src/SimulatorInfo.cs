/*
 * Holds one simulator's settings: type, version, IDs, stack depth, PC register addresses, config
 * word details, fixed config values, and the RAM, SFR and config mode names. The mode names start
 * as "default", so they are never null unless a caller sets them so. ToString gives a two-line
 * summary.
 */
using System.Collections.Generic;
using System.Text;

namespace IDE.Src
{
    /// <summary>
    /// 芯片文件中一个仿真器的配置,Chip.GetDebugDevice把它转换为DebugSimulator
    /// </summary>
    public class SimulatorInfo
    {
        public int Type { get; set; }
        public int Version { get; set; }
        public bool CodeFirst { get; set; }
        public bool ConfigItem { get; set; }
        public int ConfigItemId { get; set; }
        //固件ID
        public int FirmewareID { get; set; }
        public int ID { get; set; }
        public int Stack { get; set; }
        public List<ConfigFixedValue> ConfigFixedValueList { get; private set; }
        public string RamMode { get; set; }
        public string SfrMode { get; set; }
        public string ConfigMode { get; set; }
        public uint PCL { get; set; }
        public uint PCH { get; set; }
        public int ConfigWordAddr { get; set; }

        public SimulatorInfo()
        {
            ConfigFixedValueList = new List<ConfigFixedValue>();
            RamMode = "default";
            SfrMode = "default";
            ConfigMode = "default";
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // ID is printed as four hex digits, so 418 becomes 01A2. FirmewareID, CodeFirst,
            // ConfigWordAddr and the fixed values are not printed.
            sb.Append(string.Format("Simulator Info:Type:{0} Version:{1} ID:{2:X4} Stack:{3} Config:{4} ConfigID:{5}\n", Type, Version, ID, Stack, ConfigItem, ConfigItemId));
            sb.Append(string.Format("RamMode:{0} SfrMode:{1} ConfigMode:{2} PCL:{3:X4} PCH:{4:X4}\n", RamMode, SfrMode, ConfigMode, PCL, PCH));
            return sb.ToString();
        }
    }
}
