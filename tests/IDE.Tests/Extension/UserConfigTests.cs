/*
 * Checks that permissions come from the saved user-config file and that signing out clears both
 * the token and the permissions. LoadSavedFiles copies the saved token and user-config responses
 * from FilePathHelper into PageDynamicValues, and PermissionConsts.CheckPermissions then answers
 * from the loaded permissions list.
 */
using System.IO;
using Ide.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IDE.Tests.Extension
{
    [Collection("Extension")]
    public class UserConfigTests
    {
        // what IdePackage.SetDomainAndConfigValues does at start with the saved files
        private static void LoadSavedFiles()
        {
            // A missing token file gives a null response and so a null Token; otherwise its text
            // is parsed as a JSON object.
            PageDynamicValues.Token = FilePathHelper.GetTokenRespone == null ? null : JObject.Parse(FilePathHelper.GetTokenRespone);
            var userConfig = FilePathHelper.GetUserConfigRespone;
            // The saved config is parsed and serialized again, so the stored string is the
            // re-serialized JSON rather than the file text, and text that is not valid JSON throws
            // here.
            PageDynamicValues.UserConfig = userConfig == null ? null : JsonConvert.SerializeObject(JObject.Parse(userConfig));
        }

        [Fact]
        public void SavedUserConfigDecidesThePermissions()
        {
            // the tool window shows the Chat page with "Chat.manage", the AccessDenied page without it
            ExtensionFixture.Reset();
            FilePathHelper.WriteData(FilePathHelper.GetUserConfigFilePath, "{ \"permissions\": [ \"Chat.manage\", \"AskAI.manage\" ], \"chat\": { \"textLength\": 500 } }");
            LoadSavedFiles();

            Assert.True(PermissionConsts.CheckPermissions("Chat.manage"));
            Assert.True(PermissionConsts.CheckPermissions("AskAI.manage"));
            // A permission missing from the list is refused even though other permissions are
            // present.
            Assert.False(PermissionConsts.CheckPermissions("CodeSuggestion.manage"));
        }

        [Fact]
        public void SignOutLeavesNoTokenAndNoPermission()
        {
            ExtensionFixture.Reset();
            FilePathHelper.WriteData(FilePathHelper.GetTokenResponseFilePath, "{ \"access_token\": \"a1\", \"token_type\": \"Bearer\", \"from\": \"google\" }");
            FilePathHelper.WriteData(FilePathHelper.GetUserConfigFilePath, "{ \"permissions\": [ \"Chat.manage\" ] }");
            LoadSavedFiles();
            Assert.Equal("a1", (string)PageDynamicValues.Token["access_token"]);

            // the steps of WebViewWrapperControl.SignOutButton_Click
            FilePathHelper.ClearInMemoryData();
            PageDynamicValues.ClearData();
            File.Delete(FilePathHelper.GetTokenResponseFilePath);
            File.Delete(FilePathHelper.GetUserConfigFilePath);

            // After the in-memory copies are cleared and both files are deleted, both getters
            // return null, so no cached copy survives the sign-out.
            Assert.Null(FilePathHelper.GetTokenRespone);
            Assert.Null(FilePathHelper.GetUserConfigRespone);
            Assert.False(PermissionConsts.CheckPermissions("Chat.manage"));
        }
    }
}
