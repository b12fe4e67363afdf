/*
 * Checks the URLs UrlBuilder builds: the initial auth URL on the identity base with the redirect
 * URI percent-encoded, and the token, refresh, user-config and suggestion URLs as api/v1 paths
 * under the API URL.
 */
using Ide.Helpers;
using Xunit;

namespace IDE.Tests.Extension
{
    [Collection("Extension")]
    public class UrlBuilderTests
    {
        [Fact]
        public void UrlsAreBuiltFromApiUrlAndApiVersionOfTheAppConfig()
        {
            // The trailing slash here produces no double slash below, and query values are
            // escaped: "c 1" becomes c%201 and "r+1" becomes r%2B1.
            ExtensionFixture.Reset("https://api.example/");
            UrlBuilder.Code = "c 1";
            UrlBuilder.From = "google";

            Assert.Equal("https://identity.example/login?redirect_uri=http%3A%2F%2Flocalhost%3A5000%2Fcallback",
                UrlBuilder.GetInitialAuthUrl("http://localhost:5000/callback", "https://identity.example"));
            Assert.Equal("https://api.example/api/v1/auth/token?code=c%201&from=google", UrlBuilder.TokenUrl());
            Assert.Equal("https://api.example/api/v1/auth/refresh-token?refresh_token=r%2B1&from=google", UrlBuilder.RefreshTokenUrl("r+1"));
            Assert.Equal("https://api.example/api/v1/user/config", UrlBuilder.UserConfigUrl());
            Assert.Equal("https://api.example/api/v1/code/suggestion", UrlBuilder.SuggestionUrl());
        }
    }
}
