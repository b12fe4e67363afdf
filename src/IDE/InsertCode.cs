/*
 * Provides the command that writes code received from the chat page into the active editor.
 * InitializeAsync caches the DTE object and builds the single Instance. WebViewWrapperControl
 * calls InsertCustomCode when the page sends an "insertCode" message.
 */
using System;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using Task = System.Threading.Tasks.Task;
namespace Ide
{
    /// <summary>
    /// Command handler
    /// </summary>
    internal sealed class InsertCode
    {
        /// <summary>
        /// The id 0x0100 is also used by the other commands. That is allowed because each
        /// CommandSet guid differs.
        /// </summary>
        public const int CommandId = 0x0100;
        public static readonly Guid CommandSet = new Guid("7d876e84-4937-4937-bf41-6025d97c163a");

        private readonly AsyncPackage package;

        public static InsertCode Instance { get; private set; }
        public static DTE2 DTEObject { get; private set; }

        private IAsyncServiceProvider ServiceProvider => package;

        private InsertCode(AsyncPackage package, OleMenuCommandService commandService)
        {
            this.package = package ?? throw new ArgumentNullException(nameof(package));

            var menuCommandID = new CommandID(CommandSet, CommandId);
            var menuItem = new MenuCommand(this.Execute, menuCommandID);

            // Unlike the other commands, a missing command service only skips registration.
            // Instance is still created, so InsertCustomCode keeps working.
            if (commandService != null)
            {
                commandService.AddCommand(menuItem);
            }
        }

        public static async Task InitializeAsync(AsyncPackage package)
        {
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync(package.DisposalToken);
            DTEObject = await package.GetServiceAsync(typeof(EnvDTE.DTE)) as DTE2;
            var commandService = await package.GetServiceAsync(typeof(IMenuCommandService)) as OleMenuCommandService;

            Instance = new InsertCode(package, commandService);
        }

        private void Execute(object sender, EventArgs e)
        {
        }
        public void InsertCustomCode(string code)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            // This is null when no document is open or its selection is not text, in which case
            // nothing is inserted.
            var textselection = DTEObject?.ActiveDocument?.Selection as EnvDTE.TextSelection;
            // CollapseToEnd leaves the caret after the inserted text.
            textselection?.Insert(code, (int)EnvDTE.vsInsertFlags.vsInsertFlagsCollapseToEnd);
            // Formats the whole document, not just the inserted code. It runs even when the insert
            // was skipped.
            DTEObject?.ExecuteCommand("Edit.FormatDocument", "");
        }
    }
}
