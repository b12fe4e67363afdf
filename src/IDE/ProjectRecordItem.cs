/*
 * Represents one named record from a project file, and enters records into a map keyed by name.
 */
using System.Collections.Generic;

namespace IDE
{
    /// <summary>
    /// 项目文件中的一个记录值 (record/record-item: name, addr, dest, 文本为值)
    /// </summary>
    public class ProjectRecordItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public string Address { get; set; }
        public string Destination { get; set; }

        public ProjectRecordItem()
        {
            Value = "";
            Address = "";
            Destination = "";
        }

        /// <summary>
        /// 按名字录入记录值,同名的记录被替换
        /// </summary>
        public static void AddProjectRecordValue(Dictionary<string, ProjectRecordItem> map, ProjectRecordItem item)
        {
            // Indexer assignment instead of Add, so a duplicate name replaces the earlier record
            // rather than throwing; a null Name still throws ArgumentNullException.
            map[item.Name] = item;
        }
    }
}
