/*
 * Describes one configurable item of a configuration word: its name, bit width, offsets, default
 * and current value, and the allowed values with the selected one.
 */
using System;
using System.Collections.Generic;

namespace IDE.Src
{
    public class ConfigWordItem
    {
        /// <summary>
        /// The value list is created with the object and has only a getter, so callers add to it
        /// rather than replace it.
        /// </summary>
        private List<ConfigWordItemValue> _configValueList = new List<ConfigWordItemValue>();
        public string Name { get; set; }
        public int Width { get; set; }
        public List<int> Offset { get; set; }
        public string defaultValue { get; set; }
        public bool Enable { get; set; }
        public string CurrentValue { get; set; }
        public int ConfigIndex { get; set; }
        public List<ConfigWordItemValue> ConfigValueList
        {
            get
            {
                return _configValueList;
            }
        }
        public ConfigWordItemValue SelectedValueItem { get; set; }
        public string Description { get; set; }
        public string SaveTo { get; set; }
        public string ValueType { get; set; }
        public string RecordID { get; set; }

        public ConfigWordItem()
        {
            // Offset starts empty but, unlike the value list, can be replaced through its setter.
            Offset = new List<int>();

        }
    }
}
