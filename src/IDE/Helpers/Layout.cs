using Microsoft.VisualStudio.PlatformUI;

namespace Ide.Helpers
{
    public static class Layout
    {
        /// <summary>
        /// "dark" or "light", from the background colour of the current Visual Studio theme.
        /// </summary>
        public static string GetCurrentTheme()
        {
            var background = VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowBackgroundColorKey);
            return background.GetBrightness() < 0.5 ? "dark" : "light";
        }
    }
}
