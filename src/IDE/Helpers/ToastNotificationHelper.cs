/*
 * Shows a Windows toast with a fixed title line above the caller's message; the three constants
 * are the sign-in and sign-out messages that callers pass in.
 */
using Microsoft.Toolkit.Uwp.Notifications;

namespace Ide.Helpers
{
    public static class ToastNotificationHelper
    {
        public const string SignOut = "You have signed out.";
        public const string LoginSuccess = "You have signed in.";
        public const string LoginFail = "Sign-in failed. Please try again.";

        public static void ShowDynamicToastNotification(string message)
        {
            new ToastContentBuilder()
                .AddText("Callania.ai")
                .AddText(message)
                .Show();
        }
    }
}
