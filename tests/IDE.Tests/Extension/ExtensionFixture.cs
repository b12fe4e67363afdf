using System;
using System.IO;
using Ide.Helpers;
using Xunit;

namespace IDE.Tests.Extension
{
    // The extension keeps its state in static classes and files: its tests run one after another.
    [CollectionDefinition("Extension")]
    public class ExtensionCollection : ICollectionFixture<ExtensionFixture> { }

    /// <summary>
    /// Points the user's application data (where FilePathHelper keeps the extension's files) at a temporary folder
    /// (Mono takes it from XDG_CONFIG_HOME).
    /// </summary>
    public sealed class ExtensionFixture : IDisposable
    {
        private readonly string _oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ide-ext-tests-" + Guid.NewGuid().ToString("N"));

        public ExtensionFixture()
        {
            Directory.CreateDirectory(_folder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _folder);
        }

        /// <summary>
        /// Starts anew as a user who never signed in, with the app config IdePackage.AppConfig writes, its ApiUrl set to apiUrl.
        /// </summary>
        public static void Reset(string apiUrl = "https://static.app.assistant.example")
        {
            FilePathHelper.WriteData(FilePathHelper.GetAppConfigFilePath, @"<configuration>
	<appSettings>
		<add key=""ApiVersion"" value=""v1"" />
		<add key=""ApiUrl"" value=""" + apiUrl + @""" />
		<add key=""InitialAuthUrl"" value=""https://identity.app.assistant.example"" />
		<add key=""youtube"" value=""https://www.youtube.com/@assistantexample"" />
		<add key=""x-corp"" value=""https://x.com/assistantexample"" />
		<add key=""linkedin"" value=""https://www.linkedin.com/company/assistant-example"" />
		<add key=""facebook"" value=""https://www.facebook.com/assistant.example/"" />
		<add key=""instagram"" value=""https://www.instagram.com/assistant.example/"" />
		<add key=""privacy-policy"" value=""https://assistant.example/privacy-policy/"" />
	</appSettings>
</configuration>");
            File.Delete(FilePathHelper.GetTokenResponseFilePath);
            File.Delete(FilePathHelper.GetUserConfigFilePath);
            FilePathHelper.ClearInMemoryData();
            PageDynamicValues.ClearData();
            UrlBuilder.Code = null;
            UrlBuilder.From = null;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfigHome);
            Directory.Delete(_folder, true);
        }
    }
}
