/*
 * Registers the menu command that shows the chat tool window. The package calls InitializeAsync
 * once. Execute asks the package to show the window, creating it on first use.
 */
using System;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Shell;
using Task = System.Threading.Tasks.Task;
namespace Ide
{
    internal sealed class WebViewWrapperCommand
    {
        public const int CommandId = 0x0100;
        public static readonly Guid CommandSet = new Guid("8d3d0ee0-77c8-4e8a-b2f3-e2de4808b321");
        private readonly AsyncPackage package;

        private WebViewWrapperCommand(AsyncPackage package, OleMenuCommandService commandService)
        {
            this.package = package ?? throw new ArgumentNullException(nameof(package));
            // A missing or differently typed command service throws here, so Instance stays unset.
            commandService = commandService ?? throw new ArgumentNullException(nameof(commandService));

            var menuCommandID = new CommandID(CommandSet, CommandId);
            var menuItem = new MenuCommand(this.Execute, menuCommandID);
            commandService.AddCommand(menuItem);
        }

        public static WebViewWrapperCommand Instance { get; private set; }
        private IAsyncServiceProvider ServiceProvider => this.package;

        public static async Task InitializeAsync(AsyncPackage package)
        {
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync(package.DisposalToken);
            var commandService = await package.GetServiceAsync(typeof(IMenuCommandService)) as OleMenuCommandService;
            Instance = new WebViewWrapperCommand(package, commandService);
        }

        private void Execute(object sender, EventArgs e)
        {
            // RunAsync is not awaited, so the synchronous menu handler returns while the window is
            // shown asynchronously.
            this.package.JoinableTaskFactory.RunAsync(async delegate
            {
                // Instance id 0 with create set to true keeps a single window. It is created on
                // first use and reused afterwards.
                ToolWindowPane window = await this.package.ShowToolWindowAsync(typeof(WebViewWrapper), 0, true, this.package.DisposalToken);
                if ((null == window) || (null == window.Frame))
                {
                    throw new NotSupportedException("Cannot create tool window");
                }
            });
        }
    }
}
