/*
 * Plain holder for a device's type, numeric version, version text and serial number, with no
 * logic.
 */
using System;

namespace IDE.Src
{
    public class DeviceVersionInfo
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
        public string VersionString
        {
            get;
            set;
        }
        public string SerialNumber
        {
            get;
            set;
        }
    }
}
