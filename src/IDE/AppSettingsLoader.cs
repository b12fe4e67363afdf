/*
 * Reads and writes IDE-wide settings by passing a fixed file next to the executable to
 * ProjectFileLoader, so settings use the project file's key/value format and its missing-key
 * behaviour.
 */
using System.Windows.Forms;

namespace IDE
{
    /// <summary>
    /// IDE设置 - 程序目录下的app_settings.xml (根节点project,每个设置一个子节点)
    /// </summary>
    public static class AppSettingsLoader
    {
        private static string SettingsFilePath
        {
            get
            {
                // Built from Application.StartupPath on every call.
                return Application.StartupPath + "\\app_settings.xml";
            }
        }

        /// <summary>
        /// 读取设置,不存在时返回""
        /// </summary>
        public static string GetProperty(string key)
        {
            return ProjectFileLoader.GetProperty(SettingsFilePath, key);
        }

        /// <summary>
        /// 写入设置,不存在时新建
        /// </summary>
        public static void SetProperty(string key, string value)
        {
            ProjectFileLoader.SetProperty(SettingsFilePath, key, value);
        }
    }
}
