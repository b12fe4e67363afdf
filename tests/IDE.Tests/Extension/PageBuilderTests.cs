/*
 * Checks the HTML that PageBuilder.GetHtmlPage builds for each PageType. Every page must contain
 * its own script fragments, the theme toggle and the webview postMessage bridge. The Chat page
 * must embed a JSON config with the suggestion and refresh URLs and the signed-in token. Each
 * footer link on the Login page must name an app setting that holds an https URL. Every test
 * starts with ExtensionFixture.Reset, and the page content depends on static values the tests set,
 * such as PageDynamicValues.Token and UrlBuilder.From.
 */
using System.Text.RegularExpressions;
using Ide.Helpers;
using Ide.Server.Pages;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IDE.Tests.Extension
{
    [Collection("Extension")]
    public class PageBuilderTests
    {
        /// <summary>
        /// The expected parts are substrings, so a fragment such as "post(\"refreshToken\", {
        /// accessToken:" checks only the start of a call.
        /// </summary>
        [Theory]
        [InlineData(PageType.Login, new[] { "post(\"login\")", "post(\"cancelLogin\")", "post(\"footerLinkClick\", { linkType: linkType })" })]
        [InlineData(PageType.Chat, new[] { "post(\"insertCode\", { code: c })", "post(\"refreshToken\", { accessToken:", "\"sendToChat\"", "r.status == 401" })]
        [InlineData(PageType.AccessDenied, new[] { "Access denied" })]
        [InlineData(PageType.AuthSuccess, new[] { "Signed in" })]
        [InlineData(PageType.AuthFailure, new[] { "Sign-in failed" })]
        public void EachPageHasItsMessagesAndTheThemeSwitch(PageType type, string[] parts)
        {
            ExtensionFixture.Reset("https://api.example");
            PageDynamicValues.Token = JObject.Parse("{ \"access_token\": \"a1\", \"token_type\": \"Bearer\", \"refresh_token\": \"r1\" }");

            string page = PageBuilder.GetHtmlPage(type);

            foreach (var part in parts)
                Assert.Contains(part, page);
            Assert.Contains("function toggleTheme(theme)", page);
            Assert.Contains("window.chrome.webview.postMessage({ operationType: operationType, input: input })", page);
            // No "<!--theme-->" marker may be left anywhere in the built page.
            Assert.DoesNotContain("<!--theme-->", page);
        }

        [Fact]
        public void ChatPageCallsTheApiWithTheSignedInToken()
        {
            ExtensionFixture.Reset("https://api.example");
            UrlBuilder.From = "google";
            PageDynamicValues.Token = JObject.Parse("{ \"access_token\": \"a1\", \"token_type\": \"Bearer\", \"refresh_token\": \"r1\" }");

            // The lazy pattern stops at the first "}" followed by ";", so the config object must
            // be on one line and must not contain "};" inside it.
            var config = JObject.Parse(Regex.Match(PageBuilder.GetHtmlPage(PageType.Chat), @"var config = (\{.*?\});").Groups[1].Value);

            Assert.Equal(UrlBuilder.SuggestionUrl(), (string)config["suggestionUrl"]);
            // The expected URL uses "r1", the refresh_token set above, so the page must take it
            // from PageDynamicValues.Token.
            Assert.Equal(UrlBuilder.RefreshTokenUrl("r1"), (string)config["refreshUrl"]);
            Assert.Equal("a1", (string)config["accessToken"]);
            Assert.Equal("Bearer", (string)config["tokenType"]);
        }

        [Fact]
        public void EveryFooterLinkOfTheLoginPageIsAnAppConfigKey()
        {
            ExtensionFixture.Reset();
            var links = Regex.Matches(PageBuilder.GetHtmlPage(PageType.Login), @"footerLink\('([^']+)'\)");

            Assert.Equal(6, links.Count);
            foreach (Match link in links)
                Assert.StartsWith("https://", ResourceUrls.GetAppSetting(link.Groups[1].Value));
        }
    }
}
