using System.Xml;

namespace Ide.Helpers
{
    /// <summary>
    /// Values of the app config written by IdePackage.AppConfig (configuration/appSettings/add key value).
    /// </summary>
    public static class ResourceUrls
    {
        public static string InitialAuthUrl => GetAppSetting("InitialAuthUrl");

        /// <summary>
        /// The value of the key, null when the key is absent.
        /// </summary>
        public static string GetAppSetting(string key)
        {
            var doc = new XmlDocument();
            doc.Load(FilePathHelper.GetAppConfigFilePath);
            foreach (XmlElement add in doc.SelectNodes("/configuration/appSettings/add"))
            {
                if (add.GetAttribute("key") == key)
                    return add.GetAttribute("value");
            }
            return null;
        }
    }
}
