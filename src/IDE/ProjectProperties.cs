namespace IDE
{
    /// <summary>
    /// 项目属性 (ProjectFile.Properties)
    /// </summary>
    public class ProjectProperties
    {
        /// <summary>
        /// 是否清RAM - 项目文件中的clean-ram
        /// </summary>
        public bool IsCleanRam { get; set; }
    }
}
