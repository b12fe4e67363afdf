/*
 * Plain holder for an EEPROM's size, start address and value address; no checks relate them.
 */
namespace IDE.Src
{
    public class EEPROMInfo
    {
        public int Size
        {
            get;
            set;
        }
        public int StartAddr
        {
            get;
            set;
        }
        public int ValueAddr
        {
            get;
            set;
        }
    }
}
