using System;
using System.IO;

namespace Ide.Helpers
{
    /// <summary>
    /// Paths of the files the extension keeps under the user's application data, and their cached contents.
    /// </summary>
    public static class FilePathHelper
    {
        private static string _tokenResponse;
        private static string _userConfigResponse;

        #region paths
        private static string DataFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Callania.ai");

        public static string GetTokenResponseFilePath => Path.Combine(DataFolder, "token.json");

        public static string GetUserConfigFilePath => Path.Combine(DataFolder, "userconfig.json");

        public static string GetAppConfigFilePath => Path.Combine(DataFolder, "app.config");

        // user data folder of WebView2
        public static string GetWebViewPath => Path.Combine(DataFolder, "WebView2");
        #endregion

        #region contents
        /// <summary>
        /// The saved token response (JSON), null when the user has not signed in.
        /// </summary>
        public static string GetTokenRespone
        {
            get
            {
                if (_tokenResponse == null && File.Exists(GetTokenResponseFilePath))
                    _tokenResponse = File.ReadAllText(GetTokenResponseFilePath);
                return _tokenResponse;
            }
        }

        /// <summary>
        /// The saved user config (JSON), null when absent.
        /// </summary>
        public static string GetUserConfigRespone
        {
            get
            {
                if (_userConfigResponse == null && File.Exists(GetUserConfigFilePath))
                    _userConfigResponse = File.ReadAllText(GetUserConfigFilePath);
                return _userConfigResponse;
            }
        }

        public static void WriteData(string filePath, string data)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllText(filePath, data);
            // the next read takes the new contents
            ClearInMemoryData();
        }

        public static void ClearInMemoryData()
        {
            _tokenResponse = null;
            _userConfigResponse = null;
        }
        #endregion
    }
}
