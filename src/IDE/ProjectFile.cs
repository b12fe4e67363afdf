/*
 * Holds the in-memory contents of a project file and hands reading and writing to
 * ProjectFileLoader, which is constructed around this object. The constructor gives every property
 * a usable default, so a project can be saved without first being loaded. SaveFile fills an empty
 * root folder and output directory from the folder of ProjectPath. It then pads or trims the
 * configuration words to twenty, stamps the running IDE version and writes everything back to
 * ProjectPath.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace IDE
{
    /// <summary>
    /// 项目文件的内容,通过ProjectFileLoader读写:
    /// hsprj2 (xml,当前格式)和hsprj (ini,旧格式,只读)
    /// </summary>
    public class ProjectFile
    {
        #region 项目文件中的内容
        /// <summary>
        /// 项目文件的完整路径
        /// </summary>
        public string ProjectPath { get; set; }
        /// <summary>
        /// 芯片型号
        /// </summary>
        public string ChipName { get; set; }
        /// <summary>
        /// 项目文件格式版本号
        /// </summary>
        public string FileVersion { get; set; }
        /// <summary>
        /// 保存项目的IDE版本
        /// </summary>
        public string IDEVersion { get; set; }
        /// <summary>
        /// 配置字 (20个)
        /// </summary>
        public uint[] ConfigValues { get; set; }
        /// <summary>
        /// 输出类型
        /// </summary>
        public ProjectOutputType PrjOutputType { get; set; }
        /// <summary>
        /// 项目属性
        /// </summary>
        public ProjectProperties Properties { get; private set; }
        /// <summary>
        /// 优化等级 (Release编译时的--OPT)
        /// </summary>
        public string OptLevel { get; set; }
        /// <summary>
        /// 输出目录 (绝对路径,位于项目文件夹下)
        /// </summary>
        public string OutputDir { get; set; }
        /// <summary>
        /// 项目的根文件夹,路径为项目文件所在的目录
        /// </summary>
        public ProjectFolder HsprjFileFolder { get; private set; }
        /// <summary>
        /// 记录值
        /// </summary>
        public Dictionary<string, ProjectRecordItem> ProjectRecordMap { get; private set; }
        /// <summary>
        /// 编译配置 (Compatible/Debug/Release)
        /// </summary>
        public string Configuration { get; set; }
        /// <summary>
        /// 堆栈级数
        /// </summary>
        public int Stack { get; set; }
        #endregion

        /// <summary>
        /// 配置字的个数,项目文件最多读取20个
        /// </summary>
        protected const int CONFIG_VALUE_COUNT = 20;

        public ProjectFile()
        {
            FileVersion = "1.0";
            IDEVersion = "";
            // Starts with twenty zeroed words, the same count FillConfigValues enforces before
            // every save.
            ConfigValues = new uint[CONFIG_VALUE_COUNT];
            PrjOutputType = ProjectOutputType.CCS;
            Properties = new ProjectProperties();
            OptLevel = "debug";
            HsprjFileFolder = new ProjectFolder();
            ProjectRecordMap = new Dictionary<string, ProjectRecordItem>();
            Configuration = "";
            Stack = 0;
        }

        /// <summary>
        /// 打开旧格式(hsprj)的项目文件: 文件在项目文件夹的src和inc下
        /// </summary>
        public void OpenRenvitiaFile(string path)
        {
            // The loader is given this instance, so what it reads ends up in this object's
            // properties rather than in a returned value.
            ProjectFileLoader loader = new ProjectFileLoader(this);
            loader.LoadHsprjFile(path);
        }

        /// <summary>
        /// 按hsprj2格式保存到ProjectPath。
        /// 根文件夹和输出目录没有设置时取项目文件夹和项目文件夹\out
        /// </summary>
        public void SaveFile()
        {
            // Defaults come from the folder that holds the project file; for C:\p\a.hsprj2 the
            // root becomes C:\p and the output directory C:\p\out.
            string dir = Path.GetDirectoryName(ProjectPath);
            if (string.IsNullOrEmpty(HsprjFileFolder.FolderPath))
            {
                HsprjFileFolder.FolderPath = dir;
            }
            if (string.IsNullOrEmpty(OutputDir))
            {
                OutputDir = dir + "\\out";
            }
            // Runs before the loader writes, so the saved file always carries exactly twenty
            // configuration words whatever length the array had been given.
            FillConfigValues();
            // The saved file records the IDE version doing the save, replacing whatever version
            // string was loaded.
            IDEVersion = IDEGlobal.GetVersionString();

            ProjectFileLoader loader = new ProjectFileLoader(this);
            loader.UnLoad(ProjectPath);
        }

        /// <summary>
        /// 配置字补足(或截断)为20个,与读取项目文件后的个数一致
        /// </summary>
        protected void FillConfigValues()
        {
            // An array that already has twenty words is kept as the same object, with no copy
            // made.
            if (ConfigValues != null && ConfigValues.Length == CONFIG_VALUE_COUNT)
            {
                return;
            }
            uint[] values = new uint[CONFIG_VALUE_COUNT];
            if (ConfigValues != null)
            {
                // Copies only the leading words: 16 words become those 16 followed by 4 zeros, and
                // 25 words lose their last 5.
                Array.Copy(ConfigValues, values, Math.Min(ConfigValues.Length, CONFIG_VALUE_COUNT));
            }
            ConfigValues = values;
        }
    }
}
