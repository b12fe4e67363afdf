/*
 * Holds one configuration-word record: an index, OR and AND values and a MapTo target. The
 * defaults are AND 0xFFFF, OR 0 and MapTo -1.
 */
using System;

namespace IDE.Src
{
    public class ConfigWord
    {
        public int Index
        {
            get;
            set;
        }
        public int OrValue
        {
            get;
            set;
        }
        public int AndValue
        {
            get;
            set;
        }
        public int MapTo
        {
            get;
            set;
        }
        public ConfigWord()
        {
            Index = 0;
            OrValue = 0;
            AndValue = 0xFFFF;
            MapTo = -1;
        }
    }
}
