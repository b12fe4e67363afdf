/*
 * Provides the WPF content of the tool window. It creates the WebView2 browser with a dedicated
 * user data folder and publishes it as IdePackage.SharedWebView. It then shows the chat,
 * access-denied or login page, depending on the saved sign-in files and the "Chat.manage"
 * permission. JSON messages from the page drive sign-in through MockServer, code insertion through
 * InsertCode, opening footer links and token refresh. Sign-out deletes the saved files and returns
 * to the login page.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.VisualStudio.Shell;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using Ide.Server;
using Ide.Helpers;
using System.IO;
using Microsoft.VisualStudio.Shell.Interop;
using Newtonsoft.Json.Linq;
using Ide.Server.Pages;
using Task = System.Threading.Tasks.Task;
namespace Ide
{
    public partial class WebViewWrapperControl : UserControl
    {
        public WebViewWrapperControl()
        {
            // The control registers itself with MockServer before anything else.
            MockServer.ToolWindow = this;
            this.InitializeComponent();
            // a failed start is told to the user instead of leaving the window blank without a word
            InitializeWebViewAsync().ContinueWith(t => ToastNotificationHelper.ShowDynamicToastNotification("Unable to start the chat: " + t.Exception.GetBaseException().Message),
                System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// IdePackage sets this during InitializeAsync. If it is null, InitializeWebViewAsync
        /// faults, and the continuation in the constructor shows that fault as a toast.
        /// </summary>
        public static AsyncPackage Package { get; set; }
        private async Task InitializeWebViewAsync()
        {
            await Package.JoinableTaskFactory.SwitchToMainThreadAsync();
            // Browser state such as cookies and storage persists across sessions in the
            // GetWebViewPath folder.
            CoreWebView2Environment environment = await CoreWebView2Environment.CreateAsync(userDataFolder: FilePathHelper.GetWebViewPath);

            await webView.EnsureCoreWebView2Async(environment);
            // SharedWebView is assigned only after the core exists, so users of SharedWebView can
            // run scripts on it right away.
            IdePackage.SharedWebView = webView; //for initializing the WebView
            // Both saved files are required. If only one exists, the user counts as signed out.
            if (File.Exists(FilePathHelper.GetTokenResponseFilePath) && File.Exists(FilePathHelper.GetUserConfigFilePath))
            {
                if (PermissionConsts.CheckPermissions("Chat.manage"))
                    webView.CoreWebView2.NavigateToString(PageBuilder.GetHtmlPage(PageType.Chat));
                else
                    webView.CoreWebView2.NavigateToString(PageBuilder.GetHtmlPage(PageType.AccessDenied));
            }
            else
            {
                webView.CoreWebView2.NavigateToString(PageBuilder.GetHtmlPage(Ide.Server.Pages.PageType.Login));
            }

            // The handler is attached once per control, after the first navigation has been
            // started.
            webView.CoreWebView2.WebMessageReceived += WebView_WebMessageReceivedAsync;
        }

        private void MenuButton_Click(object sender, RoutedEventArgs e)
        {
            // Open the menu when the button is clicked
            if (sender is Button button && button.ContextMenu != null)
            {
                // The context menu opens on a normal click, not only on a right click.
                button.ContextMenu.IsOpen = true;
            }
        }
        /// <summary>
        /// Sign-out acts only when both saved files exist; otherwise the click does nothing.
        /// In-memory values are cleared before the files are deleted.
        /// </summary>
        private async void SignOutButton_Click(object sender, RoutedEventArgs e)
        {
            // Perform account-related actions when "Logout" is clicked
            if (File.Exists(FilePathHelper.GetTokenResponseFilePath) && File.Exists(FilePathHelper.GetUserConfigFilePath))
            {
                FilePathHelper.ClearInMemoryData();
                PageDynamicValues.ClearData();
                File.Delete(FilePathHelper.GetTokenResponseFilePath);
                File.Delete(FilePathHelper.GetUserConfigFilePath);
                webView.CoreWebView2.NavigateToString(PageBuilder.GetHtmlPage(PageType.Login));
                ToastNotificationHelper.ShowDynamicToastNotification(ToastNotificationHelper.SignOut);
            }
        }
        private async void WebView_WebMessageReceivedAsync(object sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            try
            {
                // WebMessageAsJson is the JSON of the value the page posted. The expected shape is
                // {"operationType": "...", "input": {...}}.
                JObject webMessage = JObject.Parse(e.WebMessageAsJson);
                if (webMessage != null)
                {
                    var queryToExecute = string.Empty;
                    switch ((string)webMessage["operationType"])
                    {
                        case "login":
                            // On OK, the handler awaits StartServerAsync, which only finishes when
                            // the listener stops. The handler therefore stays pending through the
                            // whole sign-in.
                            var userConfirmationforStartingServer = VsShellUtilities.ShowMessageBox(
                                 ServiceProvider.GlobalProvider,
                                 null,
                                 "Would you like to open a new window for logging in?",
                                OLEMSGICON.OLEMSGICON_INFO,
                                 OLEMSGBUTTON.OLEMSGBUTTON_OKCANCEL,
                                 OLEMSGDEFBUTTON.OLEMSGDEFBUTTON_FIRST);

                            if (userConfirmationforStartingServer == (int)MessageBoxResult.OK)
                            {
                                await MockServer.StartServerAsync(true);
                            }
                            else
                            {
                                webView.CoreWebView2.NavigateToString(PageBuilder.GetHtmlPage(PageType.Login));
                            }

                            return;
                        case "cancelLogin":
                            // newWindow is the page global assigned by the popup script in
                            // MockServer.
                            queryToExecute = "newWindow.close()";
                            await webView.ExecuteScriptAsync(queryToExecute);
                            MockServer.StopServer();
                            break;
                        case "footerLinkClick":
                            // linkType must be one of the appSettings keys written by
                            // IdePackage.AppConfig.
                            PageBuilder.OpenLinksInDefaultBrowser(ResourceUrls.GetAppSetting((string)webMessage["input"]["linkType"]));
                            break;
                        case "insertCode":
                            var code = (string)webMessage["input"]["code"];
                            // WebView2 raises WebMessageReceived on the UI thread, so the
                            // UI-thread check in InsertCustomCode passes.
                            InsertCode.Instance.InsertCustomCode(code);
                            break;
                        case "refreshToken":
                            JObject tokenObject = JObject.Parse(FilePathHelper.GetTokenRespone);
                            // For example, "Bearer xyz" splits on spaces and keeps the last part,
                            // "xyz". A value without spaces is kept whole.
                            var token = ((string)webMessage["input"]["accessToken"]).Split(' ').LastOrDefault();
                            tokenObject["access_token"] = token;
                            // The stored refresh time is local time.
                            tokenObject["updatedTime"] = DateTime.Now;
                            FilePathHelper.WriteData(FilePathHelper.GetTokenResponseFilePath, tokenObject.ToString());
                            PageDynamicValues.Token = tokenObject;
                            await MockServer.UpdateUserConfigAsync(tokenObject);
                            // The message is spliced in as JSON text, so the page console logs it
                            // as an object.
                            queryToExecute = $"console.log({webMessage})";
                            await webView.ExecuteScriptAsync(queryToExecute);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Handle any exceptions that might occur during message processing
                ToastNotificationHelper.ShowDynamicToastNotification("Error processing message: " + ex.Message);
            }
        }
    }
}
