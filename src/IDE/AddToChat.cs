/*
 * Registers an editor menu command that sends the active document's selection, full text and
 * language to the chat page. The package calls InitializeAsync once. It caches the DTE automation
 * object in a static property and builds the single Instance, whose constructor wires the menu
 * item. BeforeQueryStatus hides the item when the user lacks the "AskAI.manage" permission.
 * Execute checks that permission again and, when the shared web view exists, posts a JSON message
 * into the page with window.postMessage.
 */
using EnvDTE80;
using Ide.Helpers;
using Microsoft.VisualStudio.Shell;
using System;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using System.Windows.Interop;
using Newtonsoft.Json;
using Task = System.Threading.Tasks.Task;
namespace Ide
{
    /// <summary>
    /// Command handler
    /// </summary>
    internal sealed class AddToChat
    {
        /// <summary>
        /// Together with CommandSet this forms the CommandID. The same values appear as
        /// guidIdePackageCmdSet2String and cmdidAddToChat in PackageGuids and PackageIds.
        /// </summary>
        public const int CommandId = 0x0100;

        public static readonly Guid CommandSet = new Guid("ce264dff-043c-4632-9249-6f3c63786b89");

        private readonly AsyncPackage package;
        public static AddToChat Instance { get; private set; }
        private IAsyncServiceProvider ServiceProvider => package;
        public static DTE2 DTEObject { get; private set; }


        private AddToChat(AsyncPackage package, OleMenuCommandService commandService)
        {
            this.package = package ?? throw new ArgumentNullException(nameof(package));
            // InitializeAsync obtains the service with an "as" cast, so a service of another type
            // arrives here as null. Construction then throws and Instance is never set.
            commandService = commandService ?? throw new ArgumentNullException(nameof(commandService));

            var menuCommandID = new CommandID(CommandSet, CommandId);

            var menuItem = new OleMenuCommand(this.Execute, menuCommandID);
            // The shell raises BeforeQueryStatus each time it is about to show the item, so
            // visibility always follows the current permission state.
            menuItem.BeforeQueryStatus += MenuItem_BeforeQueryStatus;

            commandService.AddCommand(menuItem);
        }

        public static async Task InitializeAsync(AsyncPackage package)
        {
            // The DTE and menu command services are fetched on the UI thread. DTEObject is then
            // ready before Execute can run.
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync(package.DisposalToken);
            DTEObject = await package.GetServiceAsync(typeof(EnvDTE.DTE)) as DTE2;
            var commandService = await package.GetServiceAsync(typeof(IMenuCommandService)) as OleMenuCommandService;
            Instance = new AddToChat(package, commandService);
        }

        private void MenuItem_BeforeQueryStatus(object sender, EventArgs e)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            // The sender is the OleMenuCommand built in the constructor.
            var button = (OleMenuCommand)sender;
            button.Visible = PermissionConsts.CheckPermissions("AskAI.manage");
        }

        private void Execute(object sender, EventArgs e)
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            // SharedWebView is null until the tool window control has finished creating its
            // browser core. Until then the user only sees a toast.
            if (IdePackage.SharedWebView != null)
            {
                // Execute returns silently without the permission, matching the hidden menu item.
                if (!PermissionConsts.CheckPermissions("AskAI.manage"))
                {
                    return;
                }
                var activeDocument = DTEObject?.ActiveDocument;
                if (activeDocument != null)
                {
                    // For documents that are not text, the "as" cast yields null and nothing is
                    // sent.
                    var textDocument = activeDocument.Object("TextDocument") as EnvDTE.TextDocument;
                    var textSelection = activeDocument.Selection as EnvDTE.TextSelection;
                    // selectedText is null when the selection is not a TextSelection.
                    string selectedText = textSelection?.Text;
                    // The lowercased language name fills three payload fields: language,
                    // currentDocumentText.mode and originMode.
                    string mode = DTEObject?.ActiveDocument?.Language.ToLower();
                    if (textDocument != null)
                    {
                        // An edit point at the start of the document, read up to EndPoint, returns
                        // the whole buffer.
                        var entireDocumentText = textDocument.CreateEditPoint().GetText(textDocument.EndPoint);
                        // Example for a C# file:
                        // {"message":"sendToChat","payload":{"selectedText":"int
                        // x;","language":"csharp","currentDocumentText":{"mode":"csharp","text":"..."},"originMode":"csharp"}}.
                        var message = new { message = "sendToChat", payload = new { selectedText, language = mode, currentDocumentText = new { mode, text = entireDocumentText }, originMode = mode } };
                        // Serialize the message object to a JSON string
                        var jsonMessage = JsonConvert.SerializeObject(message);
                        // The JSON is spliced in as a JavaScript object literal, not as a quoted
                        // string, so page listeners receive an object. The target origin is '*'.
                        var scriptToRun = $"window.postMessage({jsonMessage}, '*');";
                        // The script call is not awaited, so Execute returns before the page
                        // handles the message.
                        IdePackage.SharedWebView.ExecuteScriptAsync(scriptToRun);
                    }
                }
            }
            else
            {
                ToastNotificationHelper.ShowDynamicToastNotification("Unable to perform the operation. make sure the chat is open.");
            }
        }
    }
}
