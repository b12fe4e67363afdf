using System.Linq;
using Newtonsoft.Json.Linq;

namespace Ide.Helpers
{
    /// <summary>
    /// Permissions of the signed-in user, from the "permissions" array of the saved user config,
    /// e.g. "Chat.manage", "AskAI.manage", "CodeSuggestion.manage".
    /// </summary>
    public static class PermissionConsts
    {
        public static bool CheckPermissions(string permission)
        {
            if (string.IsNullOrEmpty(PageDynamicValues.UserConfig))
                return false;
            var permissions = JObject.Parse(PageDynamicValues.UserConfig)["permissions"] as JArray;
            return permissions != null && permissions.Any(p => (string)p == permission);
        }
    }
}
