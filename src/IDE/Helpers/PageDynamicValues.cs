using Newtonsoft.Json.Linq;

namespace Ide.Helpers
{
    /// <summary>
    /// The signed-in user's token and user config, held in memory for the pages and the commands.
    /// </summary>
    public static class PageDynamicValues
    {
        // access_token, token_type, refresh_token, from ...
        public static JObject Token { get; set; }

        // JSON: "permissions" array, "chat": { "textLength" } ...
        public static string UserConfig { get; set; }

        public static void ClearData()
        {
            Token = null;
            UserConfig = null;
        }
    }
}
