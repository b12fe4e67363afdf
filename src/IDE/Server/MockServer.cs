/*
 * Runs a temporary localhost HTTP listener that receives the sign-in callback from the browser.
 * StartServerAsync picks a free port, starts listening and can open the sign-in page in a new
 * window from the chat page. It then loops over incoming requests. A /callback request leads to a
 * token fetch, saving the token, an HTML result page for the browser, a user config fetch, and
 * navigation of the shared web view. Only StopServer ends the loop, either after a successful
 * sign-in or on cancel.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using Ide.Helpers;
using Ide.Server.Pages;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Net.Sockets;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace Ide.Server
{
    static class MockServer
    {
        /// <summary>
        /// A single static listener is shared by StartServerAsync and StopServer.
        /// </summary>
        private static HttpListener _listener = new HttpListener();
        public static WebViewWrapperControl ToolWindow { get; internal set; }

        public static async Task StartServerAsync(bool openWindow = false)
        {
            bool started = false;
            try
            {
                // The free port comes from GetRandomUnusedPort, which binds a TcpListener to port
                // 0.
                var port = GetRandomUnusedPort();
                var url = $"http://localhost:{port}/";
                _listener.Prefixes.Add(url);
                _listener.Start();
                started = true;
                var initialAuthUrl = UrlBuilder.GetInitialAuthUrl(url + $"callback", ResourceUrls.InitialAuthUrl);
                if (openWindow)
                {
                    // The popup is stored in the page global newWindow so that the "cancelLogin"
                    // message can close it later.
                    var openBrowserWindow = "var newWindow = window.open('" + initialAuthUrl + "', '_blank')";
                    await IdePackage.SharedWebView.ExecuteScriptAsync(openBrowserWindow);
                }
                while (_listener.IsListening)
                {
                    // When StopServer runs, this pending wait throws. That exception lands in the
                    // catch below.
                    var context = await _listener.GetContextAsync();
                    var request = context.Request;
                    var httpResponse = context.Response;
                    // Check if the request is for the callback endpoint
                    if (request.Url.AbsolutePath.Equals("/callback", StringComparison.OrdinalIgnoreCase))
                    {
                        // Code and From are stored on UrlBuilder before TokenUrl() is built.
                        UrlBuilder.Code = request.QueryString.Get("code");
                        UrlBuilder.From = request.QueryString.Get("from");
                        // The token request is sent without an Authorization header.
                        var tokenResponseObject = await ApiClient.MakeGetCallAsync(UrlBuilder.TokenUrl(), null);
                        if (!string.IsNullOrEmpty(tokenResponseObject))
                        {
                            JObject tokenObject = JObject.Parse(tokenResponseObject);
                            // Adding "from" to the saved token lets SetDomainAndConfigValues
                            // restore UrlBuilder.From on the next load.
                            tokenObject["from"] = UrlBuilder.From;
                            PageDynamicValues.Token = tokenObject;
                            FilePathHelper.WriteData(FilePathHelper.GetTokenResponseFilePath, tokenObject.ToString());
                            // The browser gets the success page before the user config fetch, so
                            // the browser request is answered even if later steps fail.
                            await SendResponseAsync(httpResponse, PageType.AuthSuccess);
                            // access_token and token_type from the token response become the
                            // Authorization header.
                            var userConfigResponseObject = await ApiClient.MakeGetCallAsync(UrlBuilder.UserConfigUrl(), tokenObject["access_token"].ToString(), tokenObject["token_type"].ToString());
                            if (!string.IsNullOrEmpty(userConfigResponseObject))
                            {
                                var userConfigJObject = JObject.Parse(userConfigResponseObject);
                                var userConfigData = userConfigJObject["data"];
                                // If the config response is empty or lacks "data", the listener
                                // keeps running and the loop waits for another callback.
                                if (userConfigData != null)
                                {
                                    FilePathHelper.WriteData(FilePathHelper.GetUserConfigFilePath, userConfigData.ToString());
                                    PageDynamicValues.UserConfig = JsonConvert.SerializeObject(userConfigData);
                                    if (PermissionConsts.CheckPermissions("Chat.manage"))
                                        IdePackage.SharedWebView.NavigateToString(PageBuilder.GetHtmlPage(PageType.Chat));
                                    else
                                        IdePackage.SharedWebView.NavigateToString(PageBuilder.GetHtmlPage(PageType.AccessDenied));
                                    ToastNotificationHelper.ShowDynamicToastNotification(ToastNotificationHelper.LoginSuccess);
                                    // After Stop, IsListening is false, so the loop ends.
                                    StopServer();
                                }
                            }
                        }
                        else
                        {
                            // With an empty or failed token response, the browser gets the failure
                            // page and the chat shows the login page. The listener keeps waiting
                            // for another callback.
                            await SendResponseAsync(httpResponse, PageType.AuthFailure);
                            ToastNotificationHelper.ShowDynamicToastNotification(ToastNotificationHelper.LoginFail);
                            IdePackage.SharedWebView.NavigateToString(PageBuilder.GetHtmlPage(PageType.Login));
                        }
                    }
                    else
                    {
                        // any other path (the favicon, say) is not found
                        httpResponse.StatusCode = (int)HttpStatusCode.NotFound;
                        // Closing without a body sends an empty 404.
                        httpResponse.Close();
                    }
                }
            }
            catch (Exception)
            {
                // StopServer (signed in, or cancelled) ends the wait for the next request: no failure
                if (!started || _listener.IsListening)
                {
                    // This is reached when setup fails before Start, or when a step throws while
                    // the listener is still running. In both cases the server is stopped and a
                    // failure toast is shown.
                    StopServer();
                    ToastNotificationHelper.ShowDynamicToastNotification(ToastNotificationHelper.LoginFail);
                }
            }
        }
        /// <summary>
        /// Repeats the user config fetch from the callback path, for use after a token refresh. It
        /// does no navigation. When the response is empty or lacks "data", the old config stays.
        /// </summary>
        public static async Task UpdateUserConfigAsync(JObject tokenObject)
        {
            var userConfigResponseObject = await ApiClient.MakeGetCallAsync(UrlBuilder.UserConfigUrl(), tokenObject["access_token"].ToString(), tokenObject["token_type"].ToString());
            if (!string.IsNullOrEmpty(userConfigResponseObject))
            {
                var userConfigData = JObject.Parse(userConfigResponseObject)["data"];
                if (userConfigData != null)
                {
                    FilePathHelper.WriteData(FilePathHelper.GetUserConfigFilePath, userConfigData.ToString());
                    PageDynamicValues.UserConfig = Newtonsoft.Json.JsonConvert.SerializeObject(userConfigData);
                }
            }
        }
        public static void StopServer()
        {
            try
            {
                // Exceptions from Stop are ignored, so StopServer can be called in any listener
                // state.
                _listener.Stop();
            }
            catch (Exception) { }
        }
        static int GetRandomUnusedPort()
        {
            // Port 0 lets the operating system choose a free port. The TcpListener is stopped
            // right away so the HttpListener can bind that port.
            var listener = new TcpListener(IPAddress.Any, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
        static async Task SendResponseAsync(HttpListenerResponse response, PageType type)
        {
            // ContentLength64 uses the UTF-8 byte count, not the character count. For example, "é"
            // is one character but two bytes.
            var responseString = PageBuilder.GetHtmlPage(type);
            var buffer = Encoding.UTF8.GetBytes(responseString);
            response.ContentType = "text/html";
            response.ContentLength64 = buffer.Length;
            await response.OutputStream.WriteAsync(buffer, 0, buffer.Length);
            // Closing the output stream completes the response.
            response.OutputStream.Close();
        }
    }
}
