/*
 * Implements an editor command that asks a remote service for a code suggestion and previews it as
 * gray text beside the caret's line. Execute sends a prefix of the document, the current selection
 * and the file language, shows a placeholder while it waits, then shows the extracted code. To
 * intercept keys, the class also adds itself to the active text view's command filter chain. Exec
 * then inserts the preview on Tab or Enter and removes it on Escape, and a caret move or loss of
 * focus also removes it. InitializeAsync must run first, since it sets the static DTEObject that
 * insertion and the request use.
 */
using EnvDTE80;
using Ide.Helpers;
using Ide.Server;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.ComponentModelHost;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.OLE.Interop;

using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;
using Microsoft.VisualStudio.Text.Operations;
using Microsoft.VisualStudio.TextManager.Interop;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Net.Http;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using Task = System.Threading.Tasks.Task;

namespace Ide
{
    /// <summary>
    /// Command handler
    /// </summary>
    internal sealed class CodeSuggestion : IOleCommandTarget
    {
        /// <summary>
        /// Together with CommandSet, this forms the CommandID under which the constructor registers
        /// Execute.
        /// </summary>
        public const int CommandId = 0x0100;
        public static readonly Guid CommandSet = new Guid("deeaaa01-9de0-49ec-856f-22a94bc10131");

        private readonly AsyncPackage _package;

        private readonly OleMenuCommandService _commandService;
        /// <summary>
        /// Set by AddCommandFilter in AttachToTextView; until then QueryStatus and Exec have
        /// nothing to forward to and return S_OK.
        /// </summary>
        private IOleCommandTarget _nextCommandHandler;

        private IWpfTextView _currentTextView; // Single instance
        private IVsTextView _filteredView;      // the view the command filter is added to
        /// <summary>
        /// Gates key interception in Exec; DisplayGhostText sets it and RemoveGhostText clears it.
        /// </summary>
        private bool _isGhostTextVisible = false;
        /// <summary>
        /// Shown while the request runs; Exec compares against it so Tab and Enter are not consumed
        /// for it.
        /// </summary>
        private const string ThinkingText = "Callania.ai is thinking...";
        private const string NoSuggestionsText = "no susggestions found.";

        private Microsoft.VisualStudio.Shell.IAsyncServiceProvider ServiceProvider
        {
            get
            {
                return this._package;
            }
        }
        /// <summary>
        /// Static and set only by InitializeAsync; read for the selection, the language, insertion
        /// and document formatting.
        /// </summary>
        public static EnvDTE80.DTE2 DTEObject;
        /// <summary>
        /// Holds the text last shown; DisplayGhostText called with null redraws this value, and
        /// InsertSuggestedText inserts it.
        /// </summary>
        private string _suggestionText = "";

        private CodeSuggestion(AsyncPackage package, OleMenuCommandService commandService)
        {
            // A null command service, for example when the cast in InitializeAsync fails, ends
            // here with ArgumentNullException.
            this._package = package ?? throw new ArgumentNullException("package");
            this._commandService = commandService ?? throw new ArgumentNullException("commandService");

            var menuCommandID = new CommandID(CommandSet, CommandId);

            var menuItem = new OleMenuCommand(this.Execute, menuCommandID);
            // Visibility is recomputed from the permission check each time the menu is queried.
            menuItem.BeforeQueryStatus += MenuItem_BeforeQueryStatus;
            _commandService.AddCommand(menuItem);
        }

        public static async Task<CodeSuggestion> InitializeAsync(AsyncPackage package)
        {
            // Switch to the main thread - the call to AddCommand in CodeSuggestion's constructor requires
            // the UI thread.
            await ThreadHelper.JoinableTaskFactory.SwitchToMainThreadAsync(package.DisposalToken);

            OleMenuCommandService commandService = await package.GetServiceAsync(typeof(IMenuCommandService)) as OleMenuCommandService;
            DTEObject = (await package.GetServiceAsync(typeof(EnvDTE.DTE))) as EnvDTE80.DTE2;

            return new CodeSuggestion(package, commandService);
        }

        public int QueryStatus(ref System.Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, System.IntPtr pCmdText)
        {
            return _nextCommandHandler?.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText) ?? VSConstants.S_OK;
        }

        /// <summary>
        /// Acts only on VSStd2K commands while a preview is visible; everything else is forwarded
        /// down the chain unchanged.
        /// </summary>
        public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            if (pguidCmdGroup == VSConstants.VSStd2K && _isGhostTextVisible)
            {
                switch (nCmdID)
                {
                    case (uint)VSConstants.VSStd2KCmdID.TAB:
                    case (uint)VSConstants.VSStd2KCmdID.RETURN:
                        // The placeholder and the "no suggestions" text are not code: the key
                        // passes on to the editor.
                        if (_suggestionText == ThinkingText || _suggestionText == NoSuggestionsText)
                            break;
                        InsertSuggestedText();
                        // Returning S_OK without forwarding consumes the key, so no tab or newline
                        // reaches the buffer.
                        return VSConstants.S_OK;

                    case (uint)VSConstants.VSStd2KCmdID.CANCEL:
                        RemoveGhostText();
                        return VSConstants.S_OK;
                }
            }

            return _nextCommandHandler?.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut) ?? VSConstants.S_OK;
        }

        private void MenuItem_BeforeQueryStatus(object sender, EventArgs e)
        {
            // Get the OleCommand that raised the event.
            ThreadHelper.ThrowIfNotOnUIThread();
            OleMenuCommand menuCommand = sender as OleMenuCommand;

            if (menuCommand == null)
                return;
            // The command is hidden rather than disabled when the permission check fails.
            menuCommand.Visible = PermissionConsts.CheckPermissions("CodeSuggestion.manage");
        }
        /// <summary>
        /// async void, so every failure has to be caught here; the permission check is repeated
        /// because the command can run without the menu being queried.
        /// </summary>
        private async void Execute(object sender, EventArgs e)
        {
            if (PermissionConsts.CheckPermissions("CodeSuggestion.manage"))
            {
                try
                {
                    IWpfTextView textView = GetActiveTextView();
                    if (textView == null)
                        return;

                    _currentTextView = textView;

                    // The placeholder is shown before the await, and the filter is attached, so
                    // Escape works while the request is pending.
                    DisplayGhostText(ThinkingText);
                    AttachToTextView();

                    // Use `await` to make the code async
                    string suggestion = await GetAiSuggestionAsync();

                    // An empty result removes the preview. The fallback "no suggestions" text is
                    // not empty, so it is shown, but Tab and Enter do not insert it.
                    if (!string.IsNullOrEmpty(suggestion))
                    {
                        // This redraws even if a caret move removed the placeholder during the
                        // wait; the second AttachToTextView does nothing when the view is
                        // unchanged.
                        DisplayGhostText(suggestion);
                        AttachToTextView();
                    }
                    else
                    {
                        // Reached for an empty fenced block, which ExtractCode returns as an empty
                        // string.
                        RemoveGhostText();
                    }
                }
                catch (Exception ex)
                {
                    RemoveGhostText();
                    ToastNotificationHelper.ShowDynamicToastNotification("Code suggestion failed: " + ex.Message);
                }
            }
        }


        private IWpfTextView GetActiveTextView()
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            var componentModel = Package.GetGlobalService(typeof(SComponentModel)) as IComponentModel;
            var textManager = Package.GetGlobalService(typeof(SVsTextManager)) as IVsTextManager;
            var editorFactory = componentModel?.GetService<IVsEditorAdaptersFactoryService>();

            if (textManager == null || editorFactory == null)
                return null;

            // The 1 asks for the view that has focus, and null places no restriction on its
            // buffer; without an active view the command does nothing.
            textManager.GetActiveView(1, null, out IVsTextView textView);
            return textView != null ? editorFactory.GetWpfTextView(textView) : null;


        }



        /// <summary>
        /// Converts the WPF view back to its IVsTextView adapter, because command filters are added
        /// to the adapter, not the WPF view.
        /// </summary>
        private void AttachToTextView()
        {
            ThreadHelper.ThrowIfNotOnUIThread();
            if (_currentTextView == null)
                return;

            var editorFactory = (Package.GetGlobalService(typeof(SComponentModel)) as IComponentModel)
                ?.GetService<IVsEditorAdaptersFactoryService>();
            if (editorFactory == null)
                return;

            IVsTextView viewAdapter = editorFactory.GetViewAdapter(_currentTextView);
            if (viewAdapter == null)
                return;

            // The filter is added to the chain once per text view; a command in another view moves
            // it to that view.
            if (_filteredView != viewAdapter)
            {
                // Unhooking from the previous view keeps this object in one filter chain at a
                // time.
                _filteredView?.RemoveCommandFilter(this);
                viewAdapter.AddCommandFilter(this, out _nextCommandHandler);
                _filteredView = viewAdapter;
            }
        }

        /// <summary>
        /// Places a single TextBlock on the TextMarker layer at the right edge and top of the
        /// caret's line, with the editor's default font size.
        /// </summary>
        private void DisplayGhostText(string code = null)
        {
            if (_currentTextView == null) return;

            if (code != null)
            {
                _suggestionText = code;
            }

            IAdornmentLayer layer = _currentTextView.GetAdornmentLayer("TextMarker");
            if (layer == null) return;

            SnapshotPoint caretPosition = _currentTextView.Caret.Position.BufferPosition;
            IWpfTextViewLine viewLine = _currentTextView.GetTextViewLineContainingBufferPosition(caretPosition);
         
            double xCoordinate = viewLine.Right;
            double yCoordinate = viewLine.Top;

            System.Windows.Controls.TextBlock ghostText = new System.Windows.Controls.TextBlock
            {
                Text = _suggestionText,
                Foreground = System.Windows.Media.Brushes.Gray,
                Opacity = 0.8,
                FontSize =  _currentTextView.FormattedLineSource.DefaultTextProperties.FontRenderingEmSize,
                FontWeight = System.Windows.FontWeights.DemiBold,
            };

            Canvas.SetLeft(ghostText, xCoordinate);
            Canvas.SetTop(ghostText, yCoordinate);

            // Any earlier preview with the same tag is removed first, so at most one is shown.
            layer.RemoveAdornmentsByTag("GhostText");
            // OwnerControlled leaves the adornment in place until this class removes it.
            layer.AddAdornment(AdornmentPositioningBehavior.OwnerControlled, null, "GhostText", ghostText, null);

            _isGhostTextVisible = true;
            // These handlers are added once while a preview shows (RemoveGhostText removes them).
            // Any caret move or loss of focus then hides the preview.
            _currentTextView.Caret.PositionChanged -= OnCaretPositionChanged;
            // Removing before adding keeps repeated calls from subscribing twice.
            _currentTextView.Caret.PositionChanged += OnCaretPositionChanged;
            _currentTextView.LostAggregateFocus -= OnLostFocus;
            _currentTextView.LostAggregateFocus += OnLostFocus;
        }

        private void InsertSuggestedText()
        {
            if (_currentTextView?.TextBuffer == null) return;
            // Insertion goes through the DTE selection; without an active document nothing is
            // inserted, but the preview is still removed.
            var selection = (EnvDTE.TextSelection)DTEObject?.ActiveDocument?.Selection;
            if (selection != null)
            {
                // The suggestion starts on a new line after the insertion point, and the selection
                // collapses to its end before the whole document is formatted.
                selection.Insert("\n" + _suggestionText, (int)EnvDTE.vsInsertFlags.vsInsertFlagsCollapseToEnd);
                DTEObject.ExecuteCommand("Edit.FormatDocument");
            }
            RemoveGhostText();
        }

        /// <summary>
        /// Can be called repeatedly without effect; it leaves _suggestionText and the command
        /// filter in place, and Exec forwards keys once the flag is false.
        /// </summary>
        private void RemoveGhostText()
        {
            if (_currentTextView == null) return;

            IAdornmentLayer layer = _currentTextView.GetAdornmentLayer("TextMarker");
            layer?.RemoveAdornmentsByTag("GhostText");
            _isGhostTextVisible = false;
            _currentTextView.Caret.PositionChanged -= OnCaretPositionChanged;
            _currentTextView.LostAggregateFocus -= OnLostFocus;
        }

        private void OnLostFocus(object sender, EventArgs e)
        {
            RemoveGhostText();
        }
        private void OnCaretPositionChanged(object sender, CaretPositionChangedEventArgs e)
        {
            RemoveGhostText();
        }

        private async Task<string> GetAiSuggestionAsync()
        {
            var suggestionUrl = UrlBuilder.SuggestionUrl();
            JObject userConfig = JObject.Parse(PageDynamicValues.UserConfig);
            int textLength = int.Parse(userConfig["chat"]["textLength"].ToString());
            // Sends only a document prefix holding textLength non-whitespace characters, as read
            // from the chat section of the user configuration.
            string content = GetSubstringWithWhitespace(_currentTextView.TextSnapshot.GetText(), textLength);
            // query_text is the selected text, or null without an active document; the payload is
            // serialized as an object with a single currentCodeSnippet property.
            var currentCodeSnippet = new { query_text = ((EnvDTE.TextSelection)DTEObject?.ActiveDocument?.Selection)?.Text, context_text = content, current_file_language = DTEObject?.ActiveDocument?.Language };

            var json = JsonConvert.SerializeObject(new { currentCodeSnippet });
            var httpContent = new StringContent(json, Encoding.UTF8, "application/json");

            var response = await ApiClient.MakePostCallAsync(suggestionUrl, httpContent, PageDynamicValues.Token["access_token"].ToString(), PageDynamicValues.Token["token_type"].ToString());
            // Any non-null response counts as success; a null response is taken as a cue to
            // refresh the token and retry once.
            if (response != null)
            {
                return ExtractCode(response);
            }

            var refreshTokenUrl = UrlBuilder.RefreshTokenUrl(PageDynamicValues.Token["refresh_token"].ToString());
            var tokenResponse = await ApiClient.MakeGetCallAsync(refreshTokenUrl, null);
            if (tokenResponse == null)
            {
                // If the refresh also yields nothing, the placeholder is replaced by the
                // no-suggestions text.
                return NoSuggestionsText;
            }
            // Starts from the stored token response and overwrites only the fields the refresh
            // returns, so other stored fields such as the refresh token are kept.
            JObject refreshTokenRes = JObject.Parse(FilePathHelper.GetTokenRespone);
            JObject resJson = JObject.Parse(tokenResponse);
            refreshTokenRes["id_token"] = resJson["id_token"];
            refreshTokenRes["access_token"] = resJson["access_token"];
            refreshTokenRes["expires_in"] = resJson["expires_in"];
            refreshTokenRes["token_type"] = resJson["token_type"];
            refreshTokenRes["from"] = UrlBuilder.From;
            refreshTokenRes["updatedTime"] = DateTime.Now;
            PageDynamicValues.Token = refreshTokenRes;

            // Persists the merged token so later sessions start with the refreshed access token.
            FilePathHelper.WriteData(FilePathHelper.GetTokenResponseFilePath, refreshTokenRes.ToString());

            // The retry sends the same JSON in a new content object, using the refreshed access
            // token.
            httpContent = new StringContent(json, Encoding.UTF8, "application/json");
            response = await ApiClient.MakePostCallAsync(suggestionUrl, httpContent, refreshTokenRes["access_token"].ToString(), PageDynamicValues.Token["token_type"].ToString());
            // Runs before the retry's result is checked, so the user configuration is updated even
            // if the retry fails.
            await MockServer.UpdateUserConfigAsync(resJson);
            if (response != null)
            {
                return ExtractCode(response);
            }

            // Execute shows the returned no-suggestions text again, because it is not empty.
            RemoveGhostText();
            return NoSuggestionsText;
        }

        /// <summary>
        /// Reads data.content from the JSON and returns the first fenced block's body; a reply with
        /// no fence gives the no-suggestions text.
        /// </summary>
        private static string ExtractCode(dynamic responseData)
        {

            // Ensure you're working with JSON
            var jsonResponse = JObject.Parse(responseData);
            string responseText = (string)jsonResponse["data"]["content"];

            // Regular expression to extract content inside triple backticks
            var codeMatch = Regex.Match(responseText, @"```[\w]*\s*(.*?)```", RegexOptions.Singleline);

            if (codeMatch.Success)
            {
                return codeMatch.Groups[1].Value ?? "";
            }

            return NoSuggestionsText;
        }

        /// <summary>
        /// Returns the shortest prefix holding n non-whitespace characters, keeping all whitespace
        /// inside it; empty input or n of 0 or less gives "".
        /// </summary>
        private static string GetSubstringWithWhitespace(string input, int n)
        {
            if (string.IsNullOrEmpty(input) || n <= 0)
                return string.Empty;

            int charCount = 0; // Tracks the number of non-whitespace characters
            int index = 0;

            // With "a b\n c d" and n = 3, the loop stops after "c" at index 6 and returns "a b\n
            // c"; if the input has fewer than n such characters, the whole input is returned.
            while (index < input.Length && charCount < n)
            {
                if (!char.IsWhiteSpace(input[index]))
                {
                    charCount++;
                }
                index++;
            }

            return input.Substring(0, index); // Includes whitespace up to the nth character
        }

    }
}
