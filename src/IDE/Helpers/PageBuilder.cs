/*
 * Builds the HTML for the tool window and the sign-in callback from embedded resources. The page
 * named after a PageType value has the Theme resource spliced in. The chat page also receives a
 * JSON config carrying the API URLs and the current token values read from PageDynamicValues.
 */
using System.Diagnostics;
using System.IO;
using Ide.Server.Pages;
using Newtonsoft.Json;

namespace Ide.Helpers
{
    /// <summary>
    /// The HTML pages of the tool window and of the sign-in callback (embedded Server/Pages/*.html).
    /// </summary>
    public static class PageBuilder
    {
        public static string GetHtmlPage(PageType type)
        {
            // The theme marker is replaced by the full text of the Theme resource, so every page
            // carries the same shared content.
            string page = ReadPage(type.ToString()).Replace("<!--theme-->", ReadPage("Theme"));
            if (type == PageType.Chat)
            {
                // the chat page calls the API itself with the signed-in user's token
                var config = new
                {
                    suggestionUrl = UrlBuilder.SuggestionUrl(),
                    refreshUrl = UrlBuilder.RefreshTokenUrl(PageDynamicValues.Token["refresh_token"].ToString()),
                    accessToken = PageDynamicValues.Token["access_token"].ToString(),
                    tokenType = PageDynamicValues.Token["token_type"].ToString()
                };
                // The marker is replaced together with its null literal, so the page's script
                // receives the serialized object; other page types keep the plain null.
                page = page.Replace("/*config*/null", JsonConvert.SerializeObject(config));
            }
            return page;
        }

        public static void OpenLinksInDefaultBrowser(string url)
        {
            Process.Start(url);
        }

        private static string ReadPage(string name)
        {
            // Resource names are the namespace plus the folder path, so PageType.Chat maps to
            // Ide.Server.Pages.Chat.html; an unknown name gives a null stream, which the
            // StreamReader constructor rejects with ArgumentNullException.
            using (var stream = typeof(PageBuilder).Assembly.GetManifestResourceStream("Ide.Server.Pages." + name + ".html"))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
