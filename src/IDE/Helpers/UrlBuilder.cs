using System;

namespace Ide.Helpers
{
    /// <summary>
    /// URLs of the sign-in and of the API (ApiUrl and ApiVersion of the app config).
    /// </summary>
    public static class UrlBuilder
    {
        // the authorization code of the sign-in callback
        public static string Code { private get; set; }

        // the sign-in provider the callback names; kept in the token file
        public static string From { get; set; }

        private static string ApiBase => ResourceUrls.GetAppSetting("ApiUrl").TrimEnd('/') + "/api/" + ResourceUrls.GetAppSetting("ApiVersion");

        public static string GetInitialAuthUrl(string callbackUrl, string initialAuthUrl)
        {
            return initialAuthUrl.TrimEnd('/') + "/login?redirect_uri=" + Uri.EscapeDataString(callbackUrl);
        }

        public static string TokenUrl()
        {
            return ApiBase + "/auth/token?code=" + Uri.EscapeDataString(Code ?? "") + "&from=" + Uri.EscapeDataString(From ?? "");
        }

        public static string RefreshTokenUrl(string refreshToken)
        {
            return ApiBase + "/auth/refresh-token?refresh_token=" + Uri.EscapeDataString(refreshToken) + "&from=" + Uri.EscapeDataString(From ?? "");
        }

        public static string UserConfigUrl()
        {
            return ApiBase + "/user/config";
        }

        public static string SuggestionUrl()
        {
            return ApiBase + "/code/suggestion";
        }
    }
}
