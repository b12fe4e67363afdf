/*
 * Defines the tool window pane whose content is a new WebViewWrapperControl. The package's
 * ProvideToolWindow registration lets the shell create it.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
namespace Ide
{
    [Guid("b3282477-416a-4367-9791-ad01a3f69b23")]
    public class WebViewWrapper : ToolWindowPane
    {
        public WebViewWrapper() : base(null)
        {
            this.Caption = "Callania.ai";
            this.Content = new WebViewWrapperControl();
        }
    }
}
