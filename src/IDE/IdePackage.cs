/*
 * Serves as the package entry point. On load it writes a fixed appSettings file and restores any
 * saved token and user config into static page values. It then subscribes to shell broadcast
 * messages and, on the UI thread, initializes the four commands in turn. System color changes are
 * relayed to the chat page as a theme toggle, and the subscription is removed on dispose.
 * SharedWebView is the one web view shared by the commands, the local server and the tool window
 * control. The control sets it, so it stays null until the tool window has opened.
 */
using Ide.Helpers;
using Ide.Server;
using Ide.Server.Pages;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.VisualStudio;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Task = System.Threading.Tasks.Task;
using static Ide.Server.MockServer;

namespace Ide
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    /// <para>
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the Package class that provides the implementation of the
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell. These attributes tell the pkgdef creation
    /// utility what data to put into .pkgdef file.
    /// </para>
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
    [Guid(IdePackage.PackageGuidString)]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [ProvideToolWindow(typeof(WebViewWrapper))]
    public sealed class IdePackage : AsyncPackage, IVsBroadcastMessageEvents
    {
        /// <summary>
        /// IdePackage GUID string.
        /// </summary>
        public const string PackageGuidString = "d2745b1b-1d0d-4ccc-8a7c-0a500d417982";
        /// <summary>
        /// WM_SYSCOLORCHANGE is the Win32 system-color-change message, which the shell rebroadcasts
        /// to advised packages.
        /// </summary>
        private const uint WM_SYSCOLORCHANGE = 0x0015;
        /// <summary>
        /// This stays null until WebViewWrapperControl finishes initializing the browser. Every
        /// user must tolerate that.
        /// </summary>
        public static WebView2 SharedWebView { get; internal set; }
        /// <summary>
        /// This holds the cookie from AdviseBroadcastMessages. Zero means "not subscribed", which
        /// Dispose relies on.
        /// </summary>
        private uint _cookie;

        protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
        {
            // The settings file is written first, on every load, before any other step runs.
            AppConfig();
            SetDomainAndConfigValues();
            var shell = await GetServiceAsync(typeof(SVsShell)) as IVsShell;
            shell.AdviseBroadcastMessages(this, out _cookie);
            // Package must be set before any tool window is created, because the control switches
            // threads through Package.JoinableTaskFactory.
            WebViewWrapperControl.Package = this;
            // The command constructors add menu items through the UI-thread command service, so
            // the switch happens before they are initialized.
            await JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);
            await WebViewWrapperCommand.InitializeAsync(this);
            await InsertCode.InitializeAsync(this);
            await AddToChat.InitializeAsync(this);
            await CodeSuggestion.InitializeAsync(this);
        }
        #region Package Members

        /// <summary>
        /// Passes the current theme to the web view when the system colors change.
        /// </summary>
        public int OnBroadcastMessage(uint msg, IntPtr wParam, IntPtr lParam)
        {
            // The theme name is passed in single quotes to the page function toggleTheme. The call
            // is skipped while the web view is still null.
            if (msg == WM_SYSCOLORCHANGE)
            {
                var theme = Layout.GetCurrentTheme();
                SharedWebView?.ExecuteScriptAsync($"toggleTheme('{theme}')");
            }
            // It always returns S_OK, whatever the message.
            return VSConstants.S_OK;
        }

        protected override void Dispose(bool disposing)
        {
            // Unadvise runs only if the advise succeeded. Resetting the cookie to 0 makes a second
            // Dispose skip this block.
            if (_cookie != 0)
            {
                var shell = (IVsShell)GetGlobalService(typeof(SVsShell));
                shell.UnadviseBroadcastMessages(_cookie);
                _cookie = 0;
            }
            base.Dispose(disposing);
        }

        public void SetDomainAndConfigValues()
        {
            // This is the saved token JSON text; null means no sign-in was saved.
            var token = FilePathHelper.GetTokenRespone;
            if (token != null)
            {
                JObject jsonObj = JObject.Parse(token);
                // The "from" value restored here is the one MockServer adds to the token object at
                // sign-in.
                UrlBuilder.From = jsonObj["from"].ToString();
                PageDynamicValues.Token = jsonObj;
            }

            var userConfig = FilePathHelper.GetUserConfigRespone;
            if (userConfig != null)
            {
                // The text is parsed and serialized again, so UserConfig always holds compact
                // JSON. Text that is not a JSON object throws.
                PageDynamicValues.UserConfig = JsonConvert.SerializeObject(JObject.Parse(userConfig));
            }
        }
        public void AppConfig()
        {
            // This uses the .NET appSettings layout. The footer link handler in
            // WebViewWrapperControl looks up entries by their key through
            // ResourceUrls.GetAppSetting.
            string envDocConfig = @"<configuration>
	<appSettings>
		<add key=""ApiVersion"" value=""v1"" />
		<add key=""ApiUrl"" value=""https://static.app.assistant.example"" />
		<add key=""InitialAuthUrl"" value=""https://identity.app.assistant.example"" />

		<add key=""youtube"" value=""https://www.youtube.com/@assistantexample"" />
		<add key=""x-corp"" value=""https://x.com/assistantexample"" />
		<add key=""linkedin"" value=""https://www.linkedin.com/company/assistant-example"" />
		<add key=""facebook"" value=""https://www.facebook.com/assistant.example/"" />
		<add key=""instagram"" value=""https://www.instagram.com/assistant.example/"" />
		<add key=""privacy-policy"" value=""https://assistant.example/privacy-policy/"" />
	</appSettings>
</configuration>";
            // The settings file is written on every package load.
            FilePathHelper.WriteData(FilePathHelper.GetAppConfigFilePath, envDocConfig);

        }
        #endregion
    }
}
