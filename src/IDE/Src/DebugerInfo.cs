/*
 * Describes one debugger: its asm and C debugger strings, an ID, the active simulator, its
 * devices, and the actions listed before and after debugging. The three lists are created in the
 * constructor and have private setters, so they are never null and callers fill them in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IDE.Src
{
    public class DebugerInfo
    {
        public List<DeviceInfo> DebugDeviceList
        {
            get;
            private set;
        }
        public string DebugerAsm
        {
            get;
            set;
        }
        public string DebugerC
        {
            get;
            set;
        }
        public int ID
        {
            get;
            set;
        }
        public DebugSimulator ActiveSimulator
        {
            get;
            set;
        }

        public List<IdeAction> ActionBeforeList
        {
            get;
            private set;
        }
        public List<IdeAction> ActionAfterList
        {
            get;
            private set;
        }
        public DebugerInfo()
        {
            DebugDeviceList = new List<DeviceInfo>();
            ActionBeforeList = new List<IdeAction>();
            ActionAfterList = new List<IdeAction>();
        }
        /// <summary>
        /// Builds a readable dump from each device's and action's own ToString, appended with no
        /// separators. DeviceInfo ends its text with a newline, and IdeAction's output is used as
        /// is.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Debuger Info:\n");

            sb.Append(string.Format("DebugerAsm:{0} DebugerC:{1}\n",DebugerAsm,DebugerC));

            sb.Append("DebugDevices:\n");
            for (int i = 0; i < DebugDeviceList.Count; i++)
            {
                sb.Append(DebugDeviceList[i]);
            }

            sb.Append("Action Before Debug:\n");
            for (int i = 0; i < ActionBeforeList.Count; i++)
            {
                sb.Append(ActionBeforeList[i]);
            }

            sb.Append("Action After Debug:\n");
            for (int i = 0; i < ActionAfterList.Count; i++)
            {
                sb.Append(ActionAfterList[i]);
            }

            return sb.ToString();
        }
    }
}
