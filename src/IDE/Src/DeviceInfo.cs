/*
 * Describes one debug device: its type, version, firmware ID, owning DebugerInfo and its
 * simulators.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IDE.Src
{
    public class DeviceInfo
    {
        public int Type
        {
            get;
            set;
        }
        public int Version
        {
            get;
            set;
        }
        /// <summary>
        /// Owner is a plain back reference. Setting it does not add this device to the owner's
        /// DebugDeviceList, so the caller keeps both sides in step.
        /// </summary>
        public DebugerInfo Owner
        {
            get;
            set;
        }
        //固件ID
        public int FirmewareID
        {
            get;
            set;
        }
        public List<SimulatorInfo> SimulatorList
        {
            get;
            private set;
        }
        public DeviceInfo()
        {
            SimulatorList = new List<SimulatorInfo>();
        }
        /// <summary>
        /// Writes a type and version line, then appends each simulator's ToString with no
        /// separator. FirmewareID and Owner are left out.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(string.Format("Device Info:Type:{0} Version:{1}\n",Type,Version));
            for (int i = 0; i < SimulatorList.Count; i++)
            {
                sb.Append(SimulatorList[i]);
            }
            return sb.ToString();
        }
    }
}
