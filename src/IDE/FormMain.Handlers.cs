/*
 * Handles the main window's events and its menu and toolbar commands for an IDE that edits, builds
 * and debugs projects on a USB emulator. Most handlers forward to Do* helpers or to the project,
 * compiler, document and debugger managers. Each guarded handler catches exceptions, logs the
 * message and stack trace through IDEGlobal.ErrorOutput and shows the message in a box. Compiler
 * and debugger events can arrive on worker threads, so they are moved to the UI thread with Invoke
 * or BeginInvoke before any control is touched. Debuger.Debugging gates debug commands, breakpoint
 * downloads and firmware checks, and the debug start and exit events swap control states and show
 * or hide the debug dock windows.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DockToolbar;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using ZDockManager;

using DebugService;
using DebugSymbols;
using RedirectDll;
using IDE.Properties;
using ZGuiLib;
using IDE.Src;
using IDE.Src.DebugDev;
using IDE.Src.GUIs;
using IDE.Src.Debuger;
using IDE.Src.GUIs.DockForms;
using IDE.Src.USBDriver;
using IDE.Src.USBDriver.Dialog;
using IDE.Src.Utils;

namespace IDE
{
    public partial class FormMain : Form
    {
        #region 成员
        /// <summary>
        /// Owns every dock window and the document page area. ToggleDockWindow,
        /// UpdateViewMenuState, the debug window helpers and AddDocumentForm all query or change
        /// visibility and the active document through it.
        /// </summary>
        private DockManager dockManager;                        //停靠框架
        private ToolBarManager _toolBarManager;                 //工具条管理

        private ProjectManager _prjManager;                     //项目管理
        private CompilerManager _compilerManager;               //编译管理
        /// <summary>
        /// Handlers in this file reach the debugger through Debuger and always test it for null and
        /// for Debugging before sending a command, because no session may exist.
        /// </summary>
        private AbstractDebuger _debuger;                       //当前调试器
        private DocumentFormManager _docFormManager;            //文档窗体管理

        private FormMessageInfo _messageInfoFrom;               //输出窗口
        private FormProject _projectFrom;                       //项目窗口
        private FormClassView _classViewForm;                   //类视图窗口
        private FormReg _sfrFrom;                               //sfr窗口
        private FormRamBank _ramBank0From;                      //Ram窗口
        private FormRamView _ramView;                           //Ram停靠窗口
        private FormWatch _watch1From;                          //Watch 窗口1
        private FormWatch _watch2From;                          //Watch 窗口2
        private FormWatch _watch3From;                          //Watch 窗口3
        private FormWatch _watch4From;                          //Watch 窗口4
        private FormWatchView _watchView;                       //Watch停靠窗口
        private FormDisassembly _disassemblyForm;               //反汇编窗口
        private FormEEPROM _eepromForm;                         //EEPROM 窗口
        private FormEepromView _eepromFormView;                 //EEPROM停靠窗口

        /// <summary>
        /// 修改了编译配置之后要重新编译才能下载
        /// </summary>
        private bool compileConfigurationChanged = false;
        /// <summary>
        /// true: 用户从菜单检测固件更新, 检测不了时要告诉用户原因; false: 启动时的检测, 没有设备时不打扰
        /// </summary>
        private bool _updateManual = false;
        #endregion

        #region 窗体事件
        /// <summary>
        /// Runs once when the form loads. It switches off MDI and wires the View menu so its check
        /// marks are refreshed every time the menu opens.
        /// </summary>
        private void FormMain_Load(object sender, EventArgs e)
        {
            // DockableLayout清空了Controls, MDI客户区已不在窗体上(激活窗体时会访问它);
            // 文档在停靠框架的文档页中, 不用MDI
            IsMdiContainer = false;

            //打开视图菜单时刷新窗口的选中状态
            menuView.DropDownOpening += new EventHandler((s, a) => UpdateViewMenuState());
            // Sets the check marks once at load, so they are already correct before the menu is
            // opened for the first time.
            UpdateViewMenuState();
        }

        /// <summary>
        /// 回到IDE时检查已打开的文件是否被外部修改
        /// </summary>
        private void FormMain_Activated(object sender, EventArgs e)
        {
            try
            {
                // Activation happens often, including every time a dialog closes, so a failure
                // here must be logged and must not escape the event.
                DocFormManager.CheckReload();
            }
            catch (Exception ex)
            {
                // 这里不弹出对话框: 关闭对话框又会激活窗体
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
            }
        }

        private void FormMain_Leave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 关闭IDE时只提示保存一次; 取消时IDE不关闭
        /// </summary>
        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // savePromptShow is set to true by OpenProjectFile and cleared below after a
            // successful close. While it is false the window closes without the debug and save
            // prompts, and a second FormClosing after a successful first one passes straight
            // through.
            if (!savePromptShow)
            {
                return;
            }
            // Choosing Cancel sets e.Cancel and returns, so the window stays open and the
            // simulation keeps running untouched.
            if (Debuger != null && Debuger.Debugging)
            {
                if (MessageBox.Show(@"项目正在仿真中,需要退出吗?", @"Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    return;
                }
                // Confirming ends the debug session before any project is closed.
                Debuger.ExitDebug();
            }
            // 传入项目管理器自己的列表: 全部关闭后列表为空, DoCloseProjects才返回true
            if (!DoCloseProjects(PrjManager.ProjectList))
            {
                // A cancelled save prompt keeps the IDE open, and savePromptShow stays true, so
                // the next close attempt asks again.
                e.Cancel = true;
                return;
            }
            // Cleared only after every project has closed, so the prompts are not shown a second
            // time while the window finishes closing.
            savePromptShow = false;
        }

        /// <summary>
        /// Final cleanup after the window has closed. It ends a session that is still running and
        /// releases the USB HID device. Errors are only logged because the window is already gone.
        /// </summary>
        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                if (Debuger != null && Debuger.Debugging)
                {
                    Debuger.ExitDebug();
                }
                // Runs after ExitDebug inside the same try. If ExitDebug throws, the catch skips
                // this call and the device is not disposed.
                UsbHID.Dispose();
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 子窗口最大化时合并到菜单条的系统菜单图标不显示
        /// </summary>
        private void menuStripMain_ItemAdded(object sender, ToolStripItemEventArgs e)
        {
            // Items merged in from a maximized child window's system menu have empty text. Any
            // item with zero-length text is hidden, whatever else it is.
            if (e.Item.Text.Length == 0)
            {
                e.Item.Visible = false;
            }
        }

        /// <summary>
        /// A drag is accepted, with the copy cursor, only when it carries a file list. Anything
        /// else gets None, so DragDrop is not raised for it.
        /// </summary>
        private void FormMain_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// 拖入项目文件时打开项目, 其他文件在编辑器中打开
        /// </summary>
        private void FormMain_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // The as cast yields null instead of throwing when the data is not a string array.
                // That case returns quietly.
                string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
                if (files == null)
                {
                    return;
                }
                for (int i = 0; i < files.Length; i++)
                {
                    // The comparison ignores case because the third argument is true, so an
                    // upper-case extension still matches Project.PRJ_EXT and opens as a project.
                    if (string.Compare(Path.GetExtension(files[i]), Project.PRJ_EXT, true) == 0)
                    {
                        // OpenProjectFile throws when the project is already open. The throw
                        // leaves the loop, so files dropped after it in the same drop are not
                        // opened.
                        OpenProjectFile(files[i]);
                    }
                    else if (File.Exists(files[i]))
                    {
                        // Paths that are not existing files, such as dropped folders, are skipped
                        // without a message.
                        DocFormManager.ShowDocument(files[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion

        #region 文件菜单
        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoNewFile();
        }

        private void newProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A null result leaves the title and the compile configuration box unchanged.
            Project prj = DoNewProject();
            if (prj != null)
            {
                ShowProjectView();
                // 标题跟随新项目 (同保存项目), 编译配置为默认 (同打开没有编译配置的项目)
                this.Text = string.Format("{0} - {1}", AppName, prj.ProjectPath);
                this.toolStripComboBoxProjectCompileVersion.Text = Project.DEFAULT_CONFIG;
            }
        }

        private void menuFileOpenFile_Click(object sender, EventArgs e)
        {
            try
            {
                // The filter lists source and header types first and All Files second. Multiselect
                // lets one pick open several documents at once.
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = @"Files(*.h;*.inc;*.ash;*.c;*.asm)|*.h;*.inc;*.ash;*.c;*.asm|All Files(*.*)|*.*";
                dlg.Multiselect = true;
                if (PrjManager.CurProject != null)
                {
                    // Browsing starts in the current project's folder when a project is open.
                    // Otherwise the dialog's own default folder is used.
                    dlg.InitialDirectory = Path.GetDirectoryName(PrjManager.CurProject.ProjectPath);
                }
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    for (int i = 0; i < dlg.FileNames.Length; i++)
                    {
                        // Files are opened one by one. An exception from one stops the loop, so
                        // the remaining selected files stay closed.
                        DocFormManager.ShowDocument(dlg.FileNames[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void openProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoOpenProject();
        }

        private void menuFileCloseProject_Click(object sender, EventArgs e)
        {
            CloseCurrentProject();
        }

        /// <summary>
        /// 关闭当前文档 (同关闭文档页, 修改过的先询问保存)
        /// </summary>
        private void menuFileCloseFile_Click(object sender, EventArgs e)
        {
            // ActivateDocumentForm is null when no document is open, because
            // OnAllDocumentFormClosed clears it. In that case the command does nothing.
            if (ActivateDocumentForm != null)
            {
                ActivateDocumentForm.Close();
            }
        }

        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSaveDocument();
        }

        /// <summary>
        /// 全部保存: 有修改的文档和所有项目
        /// </summary>
        private void saveProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Documents are saved first, then every project in the manager's list, not only
                // the current one. An exception stops the remaining saves and is reported once.
                List<FormDocument> docs = GetOpenDocuments();
                for (int i = 0; i < docs.Count; i++)
                {
                    // Only documents with NeedSave set are written. Unmodified files keep their
                    // time stamps.
                    if (docs[i].NeedSave)
                    {
                        docs[i].SaveDocument();
                    }
                }
                for (int i = 0; i < PrjManager.ProjectList.Count; i++)
                {
                    DoSaveProject(PrjManager.ProjectList[i]);
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSaveAsProject(PrjManager.CurProject);
        }

        /// <summary>
        /// 项目属性
        /// </summary>
        private void projectSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The null check is made here. The Project menu's settings item passes CurProject to
            // DoProjectSettings without one.
            if (PrjManager.CurProject == null)
            {
                MessageBox.Show(@"请打开项目后再操作", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            DoProjectProperties(PrjManager.CurProject);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Close raises FormClosing, so this item goes through the same debug and save prompts
            // as the window's close button.
            Close();
        }
        #endregion

        #region 编辑菜单
        private void undoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoUndo();
        }

        private void redoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoRedo();
        }

        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoCut();
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoCopy();
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoPaste();
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoDelete();
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoSelectAll();
        }

        private void findToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoFind();
        }

        private void replaceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoReplace();
        }

        /// <summary>
        /// Selection forward and backward share DoForward and DoBackward with the navigation
        /// toolbar buttons.
        /// </summary>
        private void selectionForwardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoForward();
        }

        private void selectionBackwardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoBackward();
        }

        /// <summary>
        /// 有文档打开时编辑菜单和按钮才可用
        /// </summary>
        private void DocFormManager_OnDocumentFormOpened(object sender, EventArgs e)
        {
            SetEditControlEnabled(true);
        }

        private void DocFormManager_OnAllDocumentFormClosed(object sender, EventArgs e)
        {
            SetEditControlEnabled(false);
            // Clearing the active document turns close, find, breakpoint and run-to-cursor
            // commands into no-ops until another document becomes active.
            ActivateDocumentForm = null;
        }

        /// <summary>
        /// Switches the clipboard, delete, select-all and undo/redo menu items and the matching
        /// toolbar buttons on or off together. Find, replace and comment commands are not touched
        /// here and keep their own state.
        /// </summary>
        private void SetEditControlEnabled(bool enable)
        {
            menuEditCopy.Enabled = enable;
            menuEditCut.Enabled = enable;
            menuEditDelete.Enabled = enable;
            menuEditPaste.Enabled = enable;
            menuEditSelectAll.Enabled = enable;
            menuEditRedo.Enabled = enable;
            menuEditUndo.Enabled = enable;

            toolStripButtonPaste.Enabled = enable;
            toolStripButtonCopy.Enabled = enable;
            toolStripButtonCut.Enabled = enable;
            toolStripButtonDelete.Enabled = enable;
            toolStripButtonRedo.Enabled = enable;
            toolStripButtonUndo.Enabled = enable;
        }
        #endregion

        #region 视图菜单
        /// <summary>
        /// Each View menu item toggles one dock window. ToggleDockWindow reads the real visibility
        /// back afterwards to set the item's check.
        /// </summary>
        private void projectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToggleDockWindow(dockWndProject, menuViewProjectWindow);
        }

        private void outputWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToggleDockWindow(dockWndOutput, menuViewOutputWindow);
        }

        private void sFRWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToggleDockWindow(dockWndSfr, menuViewSfrWindow);
        }

        private void menuViewRamWindow_Click(object sender, EventArgs e)
        {
            ToggleDockWindow(dockWndRam, menuViewRamWindow);
        }

        private void menuViewWatchWindow_Click(object sender, EventArgs e)
        {
            ToggleDockWindow(dockWndWatch, menuViewWatchWindow);
        }

        private void menuViewEEPROMWindow_Click(object sender, EventArgs e)
        {
            ToggleDockWindow(dockWndEeprom, menuViewEEPROMWindow);
        }

        private void menuViewDisassemblyWindow_Click(object sender, EventArgs e)
        {
            ToggleDockWindow(dockWndDisassembly, menuViewDisassemblyWindow);
        }

        private void menuViewBuildToolbar_Click(object sender, EventArgs e)
        {
            // The toolbar items flip their own check mark first and then copy it to the toolbar's
            // Visible. Dock window items work the other way: their check follows the dock manager.
            menuViewBuildToolbar.Checked = !menuViewBuildToolbar.Checked;
            toolStripBuild.Visible = menuViewBuildToolbar.Checked;
        }

        private void menuViewEditToolbar_Click(object sender, EventArgs e)
        {
            menuViewEditToolbar.Checked = !menuViewEditToolbar.Checked;
            toolStripCodeEdit.Visible = menuViewEditToolbar.Checked;
        }

        private void menuViewDebugToolbar_Click(object sender, EventArgs e)
        {
            menuViewDebugToolbar.Checked = !menuViewDebugToolbar.Checked;
            toolStripDebug.Visible = menuViewDebugToolbar.Checked;
        }

        private void menuViewStardandToolbar_Click(object sender, EventArgs e)
        {
            menuViewStardandToolbar.Checked = !menuViewStardandToolbar.Checked;
            toolStripStardand.Visible = menuViewStardandToolbar.Checked;
        }

        /// <summary>
        /// 显示或隐藏停靠窗口, 菜单项的选中状态跟着变
        /// </summary>
        private void ToggleDockWindow(DockableWindow wnd, ToolStripMenuItem item)
        {
            // The choice is based on the dock manager's visibility, not on the menu check. A
            // window closed some other way is therefore shown again on the next click.
            if (dockManager.IsWindowVisible(wnd))
            {
                dockManager.HideWindow(wnd);
            }
            else
            {
                dockManager.ShowWindow(wnd);
            }
            // Visibility is read back after the change instead of inverting the old check. The
            // mark stays right even if Show or Hide did not take effect.
            item.Checked = dockManager.IsWindowVisible(wnd);
        }

        /// <summary>
        /// Syncs the seven dock-window check marks with the dock manager. It is called at load,
        /// whenever the View menu opens, and after the debug windows are shown or hidden. The
        /// toolbar checks are not touched here.
        /// </summary>
        private void UpdateViewMenuState()
        {
            menuViewProjectWindow.Checked = dockManager.IsWindowVisible(dockWndProject);
            menuViewOutputWindow.Checked = dockManager.IsWindowVisible(dockWndOutput);
            menuViewSfrWindow.Checked = dockManager.IsWindowVisible(dockWndSfr);
            menuViewRamWindow.Checked = dockManager.IsWindowVisible(dockWndRam);
            menuViewWatchWindow.Checked = dockManager.IsWindowVisible(dockWndWatch);
            menuViewEEPROMWindow.Checked = dockManager.IsWindowVisible(dockWndEeprom);
            menuViewDisassemblyWindow.Checked = dockManager.IsWindowVisible(dockWndDisassembly);
        }

        /// <summary>
        /// 显示调试窗口; EEPROM窗口只在允许使用EEPROM且芯片有EEPROM时显示
        /// </summary>
        private void ShowDebugWindows()
        {
            // Each Show* helper makes its own dock window visible unconditionally. Only the EEPROM
            // window depends on the test below.
            ShowSfrView();
            ShowRamView();
            ShowWatchView();
            ShowDisassemblyWindow();

            // ToLower makes the setting comparison case-insensitive, so TRUE and True both count.
            // The project, chip and EEPROM must all be non-null. Example: eeprom-enable set to
            // TRUE with a chip whose EEPROM is null gives false.
            bool showEE = AppSettingsLoader.GetProperty(@"eeprom-enable").ToLower() == @"true"
                && PrjManager.CurProject != null
                && PrjManager.CurProject.CurChip != null
                && PrjManager.CurProject.CurChip.EEPROM != null;
            // When the window is not allowed, its View menu item is disabled as well, so the user
            // cannot open it by hand during the session.
            menuViewEEPROMWindow.Enabled = showEE;
            if (showEE)
            {
                ShowEEPROMView();
            }
            // Show* changed visibility, so the check marks are refreshed afterwards.
            UpdateViewMenuState();
        }

        private void HideDebugWindows()
        {
            // All five debug windows are hidden, including EEPROM even when it was not shown this
            // session. The project and output windows stay as they are.
            dockManager.HideWindow(dockWndWatch);
            dockManager.HideWindow(dockWndEeprom);
            dockManager.HideWindow(dockWndSfr);
            dockManager.HideWindow(dockWndRam);
            dockManager.HideWindow(dockWndDisassembly);
            UpdateViewMenuState();
        }

        /// <summary>
        /// Lets the user bring the debug windows back after closing some of them. The same EEPROM
        /// condition applies.
        /// </summary>
        private void showDebugWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowDebugWindows();
        }
        #endregion

        #region 项目菜单
        private void menuProjectNewProject_Click(object sender, EventArgs e)
        {
            // Reuses the File menu handler, so this path also updates the title and the compile
            // configuration box.
            newProjectToolStripMenuItem_Click(sender, e);
        }

        private void menuProjectOpenProject_Click(object sender, EventArgs e)
        {
            DoOpenProject();
        }

        private void menuProjectCloseProject_Click(object sender, EventArgs e)
        {
            CloseCurrentProject();
        }

        private void menuProjectSaveProject_Click(object sender, EventArgs e)
        {
            DoSaveProject(PrjManager.CurProject);
        }

        private void menuProjectSaveAsProject_Click(object sender, EventArgs e)
        {
            DoSaveAsProject(PrjManager.CurProject);
        }

        /// <summary>
        /// Both this item and the context item below call DoAddFile.
        /// </summary>
        private void menuProjectAddFile_Click(object sender, EventArgs e)
        {
            DoAddFile();
        }

        private void addToProjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoAddFile();
        }

        private void menuProjectAddFolder_Click(object sender, EventArgs e)
        {
            DoAddFolder(PrjManager.CurProject);
        }

        /// <summary>
        /// 把项目文件夹下的一个子目录作为文件夹加到项目中
        /// </summary>
        public void DoAddFolder(Project prj)
        {
            try
            {
                if (prj == null)
                {
                    // The throw goes to the shared catch, which logs it and shows the text to the
                    // user. readCodeMenuItem_Click uses the same pattern.
                    throw (new Exception(@"请打开项目后再操作"));
                }
                CommonOpenFileDialog dlg = new CommonOpenFileDialog();
                dlg.IsFolderPicker = true;
                dlg.Title = @"选择文件夹";
                // The folder picker opens in the folder that contains the project file.
                dlg.InitialDirectory = Path.GetDirectoryName(prj.ProjectPath);
                if (dlg.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    // AddFolder gets null as its second argument. Changed(true) runs only after a
                    // folder has been chosen, so cancelling the picker leaves the project
                    // unmodified.
                    prj.AddFolder(dlg.FileName, null);
                    prj.Changed(true);
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// The code option, settings and change chip commands each come as a menu item and toolbar
        /// button pair. Both pass CurProject, which may be null, to the same helper.
        /// </summary>
        private void menuProjectSetCodeOption_Click(object sender, EventArgs e)
        {
            DoSetCodeOption(PrjManager.CurProject);
        }

        private void toolStripButtonCodeOption_Click(object sender, EventArgs e)
        {
            DoSetCodeOption(PrjManager.CurProject);
        }

        private void menuProjectSettings_Click(object sender, EventArgs e)
        {
            DoProjectSettings(PrjManager.CurProject);
        }

        private void toolStripButtonSettings_Click(object sender, EventArgs e)
        {
            DoProjectSettings(PrjManager.CurProject);
        }

        private void menuProjectChangeChip_Click(object sender, EventArgs e)
        {
            DoChangeChip(PrjManager.CurProject);
        }

        private void toolStripButtonChangeChip_Click(object sender, EventArgs e)
        {
            DoChangeChip(PrjManager.CurProject);
        }

        private void _projectFrom_OnFileOperation(object sender, IDEFileActionEventArgs e)
        {
            try
            {
                // Only OPEN actions from the project window are handled here, and a null file list
                // is ignored. Each file opens in its own document page.
                if (e.ActionType == IDEFileActionType.OPEN && e.Files != null)
                {
                    for (int i = 0; i < e.Files.Count; i++)
                    {
                        DocFormManager.ShowDocument(e.Files[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 关闭当前项目; 项目关闭后再关闭它的文件
        /// </summary>
        private void CloseCurrentProject()
        {
            try
            {
                // Nothing happens when no project is current.
                Project prj = PrjManager.CurProject;
                if (prj == null)
                {
                    return;
                }
                // 仿真中不能切换当前项目, 先退出仿真
                if (Debuger != null && Debuger.Debugging)
                {
                    // The session is ended without asking, unlike FormClosing, which asks the user
                    // first.
                    Debuger.ExitDebug();
                }
                DoCloseProject(prj);
                // DoCloseProject can return with the project still open. Looking it up again by
                // ProjectPath checks whether it is gone, and only then are its documents closed.
                if (PrjManager.FindProject(prj.ProjectPath) == null)
                {
                    DoCloseAllFiles(prj);
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 打开拖入的项目文件 (与DoOpenProject选择文件之后的步骤相同)
        /// </summary>
        private void OpenProjectFile(string path)
        {
            // An already open path throws for the caller to report. The drag-drop handler catches
            // it.
            if (PrjManager.FindProject(path) != null)
            {
                throw (new Exception(string.Format("项目:[{0}] 已经被打开", path)));
            }
            // Sets the process working directory to the project folder, so relative paths resolved
            // afterwards start there.
            Environment.CurrentDirectory = Path.GetDirectoryName(path);
            PrjManager.OpenProject(path);
            dockManager.ShowWindow(dockWndProject);
            // Clears the document manager's RollBackList each time a project is opened.
            DocFormManager.RollBackList.Clear();
            // A project stored without a configuration is given DEFAULT_CONFIG before the
            // configuration box is filled.
            if (string.IsNullOrEmpty(PrjManager.CurProject.Configuration))
            {
                PrjManager.CurProject.Configuration = Project.DEFAULT_CONFIG;
            }
            this.toolStripComboBoxProjectCompileVersion.Text = PrjManager.CurProject.Configuration;
            // Arms the close prompt, so FormClosing will ask about the open projects.
            this.savePromptShow = true;
        }
        #endregion

        #region 编译
        private void compileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (PrjManager.CurProject == null)
            {
                MessageBox.Show(@"请打开项目后再编译", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            DoCompile(PrjManager.CurProject);
            // 没有找到编译器时不会执行命令, 也就没有结束事件来恢复按钮
            if (!CompilerManager.CommandExe.Running && CompilerManager.CurrentCompiler == null)
            {
                // Passing true re-enables the build, debug and download controls and clears the
                // status text.
                commandExe_OnFinishedAll_updateUI(true);
            }
        }

        /// <summary>
        /// 编译配置改变之后必须重新编译才能下载
        /// </summary>
        private void toolStripComboBoxProjectCompileVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            // 与最后一次编译时的配置比较
            compileConfigurationChanged = (toolStripComboBoxProjectCompileVersion.Text != oldCompileConfiguration);
        }

        /// <summary>
        /// 编译器的标准输出和错误输出 (在执行命令的线程中)
        /// </summary>
        private void CommandExe_OnStdOutputData(object sender, RedirectDll.ConsoleInputReadEventArgs e)
        {
            // CRLF is appended to each event's Data. _commandExe_OnFinishedAll later splits the
            // whole output text on CRLF, so each Data becomes one line when messages are parsed.
            MessageForm.ShowOutputString(e.Data + "\r\n");
        }

        private void _compilerManager_OnCompileManagerMessage(object sender, CompileManagerMessageEventArgs e)
        {
            // Manager messages are written as given, with no CRLF added. Text without its own line
            // break runs into the next output when the output is split.
            MessageForm.ShowOutputString(e.Message);
        }

        /// <summary>
        /// 所有编译命令执行完毕 (在执行命令的线程中): 结果交给编译管理器在界面线程中处理
        /// </summary>
        private void _commandExe_OnFinishedAll(object sender, RedirectDll.ConsoleFinishedEventArgs e)
        {
            if (InvokeRequired)
            {
                // 异步: 之前的输出已经排在界面线程的队列中, 处理结果时输出是完整的
                BeginInvoke(new EventHandler<RedirectDll.ConsoleFinishedEventArgs>(_commandExe_OnFinishedAll), sender, e);
                return;
            }
            try
            {
                // Only Success comes from the event. The project, compiler and configuration are
                // read from CompilerManager at this moment.
                CompileEventArgs compileEventArg = new CompileEventArgs();
                compileEventArg.CompileProject = CompilerManager.CurrentProject;
                compileEventArg.CompileResult = e.Success;
                compileEventArg.Compiler = CompilerManager.CurrentCompiler;
                compileEventArg.CompileConfiguration = CompilerManager.CompileConfiguration;
                // Stores the configuration that was just built. The configuration box handler
                // compares against it to set compileConfigurationChanged.
                oldCompileConfiguration = CompilerManager.CompileConfiguration;
                // 输出中的错误和警告行交给项目, 在打开的文档中标记
                foreach (string line in GetAllOutputText().Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Each nonblank output line goes to the current compiler. Lines it cannot
                    // place return null and are dropped. Item1 is the file and Item3 the line, as
                    // FrmOutput_OnLeftButtonDbClick also reads them. A null CurrentCompiler makes
                    // this throw into the catch.
                    Tuple<string, string, int> location = CompilerManager.CurrentCompiler.GetMessageLocation(line);
                    if (location != null)
                    {
                        compileEventArg.Messages.Add(location);
                    }
                }
                // Reached only on the UI thread, after the BeginInvoke hop above, so result
                // handling can update controls and documents directly.
                CompilerManager.OnCompileFinished(compileEventArg);
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                // Sits in finally, so the build and debug controls come back even when collecting
                // or handling the result throws.
                commandExe_OnFinishedAll_updateUI(true);
            }
        }

        /// <summary>
        /// 编译时禁用编译、下载、调试的按钮和菜单, 编译结束后恢复
        /// </summary>
        private void commandExe_OnFinishedAll_updateUI(bool enable)
        {
            // Invoke is synchronous: a worker thread that calls this waits until the UI thread has
            // updated the controls.
            if (InvokeRequired)
            {
                Invoke(new _commandExe_OnFinishedAll_updateUI(commandExe_OnFinishedAll_updateUI), enable);
                return;
            }
            menuBuildBuild.Enabled = enable;
            menuBuildRebuild.Enabled = enable;
            toolStripButtonBuild.Enabled = enable;
            toolStripButtonRebuild.Enabled = enable;
            toolStripComboBoxProjectCompileVersion.Enabled = enable;

            menuDebugStartDebug.Enabled = enable;
            toolStripButtonStartDebug.Enabled = enable;
            toolStripButtonDownload.Enabled = enable;

            // With false the controls are disabled and the notice appears. With true the status
            // text is cleared.
            statusLabelNotice.Text = enable ? "" : "正在编译...";
        }

        /// <summary>
        /// 输出窗口的全部文本, 任意线程都可以调用
        /// </summary>
        public string GetAllOutputText()
        {
            if (InvokeRequired)
            {
                // Invoke runs this same method on the UI thread and blocks the caller until the
                // text comes back.
                return (string)Invoke(new _GetAllOutputText(GetAllOutputText));
            }
            return MessageForm.FrmOutput.GetAllText();
        }

        /// <summary>
        /// 双击输出行: 打开文件并跳到该行; 编译输出行通过编译器解析出文件和行号
        /// </summary>
        private void FrmOutput_OnLeftButtonDbClick(object sender, JumpToFileLineEventArgs e)
        {
            try
            {
                string filePath = e.FilePath;
                int line = e.Line;
                // Lines the output window has already resolved carry FilePath. Other lines are
                // parsed by the current compiler, the same way compile messages are collected.
                if (filePath == null)
                {
                    if (CompilerManager.CurrentCompiler == null || e.LineText == null)
                    {
                        return;
                    }
                    Tuple<string, string, int> location = CompilerManager.CurrentCompiler.GetMessageLocation(e.LineText);
                    if (location == null)
                    {
                        return;
                    }
                    filePath = location.Item1;
                    line = location.Item3;
                }
                // A path that does not exist as a file ends the jump without a message.
                if (!File.Exists(filePath))
                {
                    return;
                }
                FormDocument doc = DocFormManager.ShowDocument(filePath);
                // A line of 0 or less means there is no position, so the file is only shown.
                // Otherwise the caret jumps to column 0 of that line.
                if (doc != null && line > 0)
                {
                    doc.JumpTo(line, 0);
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion

        #region 调试
        private void toolStripButtonDownload_Click(object sender, EventArgs e)
        {
            DoDownLoad();
        }

        /// <summary>
        /// 下载之后调试就开始了
        /// </summary>
        private void startDebugToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Does nothing while a session is running, so the command cannot download twice. The
            // toolbar Download button calls DoDownLoad without this check.
            if (Debuger != null && Debuger.Debugging)
            {
                return;
            }
            DoDownLoad();
        }

        /// <summary>
        /// 调试中时执行一个调试命令
        /// </summary>
        private void DoDebugCommand(Action<AbstractDebuger> command)
        {
            // Wraps one debugger action. It is skipped without a message when no session is
            // running, and any exception from the action is logged and shown. Example: clicking
            // Run with no session does nothing.
            try
            {
                if (Debuger != null && Debuger.Debugging)
                {
                    command(Debuger);
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void exitDebugToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoDebugCommand(d => d.ExitDebug());
        }

        private void resetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoDebugCommand(d => d.Reset());
        }

        private void runToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoDebugCommand(d => d.Run());
        }

        private void stepInToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoDebugCommand(d => d.StepIn());
        }

        private void stepOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoDebugCommand(d => d.StepOut());
        }

        private void stepOverToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoDebugCommand(d => d.StepOver());
        }

        /// <summary>
        /// 暂停仿真器, 然后读取停下的位置和数据
        /// </summary>
        private void pauseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (Debuger == null || !Debuger.Debugging)
                {
                    return;
                }
                // The pause command is sent before the state is polled, so the poll afterwards
                // reads where the target has stopped.
                Commands.CmdPause.SendForAck();
                // When disassembly-level debugging is on and its own debugger exists, that
                // debugger polls. Otherwise the source-level actuator polls.
                if (Program.IsDisassemblyDebuger && Debuger.DisassemblyDebuger != null)
                {
                    Debuger.DisassemblyDebuger.PollState();
                }
                else
                {
                    Debuger.DebugerActuator.PollState();
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void runToCursorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (Debuger == null || !Debuger.Debugging)
                {
                    return;
                }
                if (Program.IsDisassemblyDebuger)
                {
                    // In disassembly mode the disassembly editor's caret line is used with an
                    // empty file path. Disassembly breakpoints use the same empty-path form.
                    Debuger.RunToLine("", _disassemblyForm.Editor.CaretLine);
                }
                else if (ActivateDocumentForm != null)
                {
                    // Source mode needs an active document. With none, the command does nothing.
                    Debuger.RunToLine(ActivateDocumentForm.FilePath, ActivateDocumentForm.Editor.CaretLine);
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 在当前文档的光标行设置/取消断点
        /// </summary>
        private void toggleBreakpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (ActivateDocumentForm == null)
                {
                    return;
                }
                // Toggling works even with no session running. DoDownloadBreakpoints then returns
                // at once, and the breakpoints are sent when the next session starts.
                ActivateDocumentForm.ToggleBreakpoint(ActivateDocumentForm.Editor.CaretLine);
                DoDownloadBreakpoints();
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void clearAllBreakpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                List<FormDocument> docs = GetOpenDocuments();
                for (int i = 0; i < docs.Count; i++)
                {
                    // Only open documents are cleared. Breakpoints in the disassembly window stay
                    // and are still sent by DoDownloadBreakpoints.
                    docs[i].ClearBreakpoints();
                }
                DoDownloadBreakpoints();
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 把已打开文档中的断点和反汇编窗口中的断点下载到仿真器 (只在调试中)
        /// </summary>
        public void DoDownloadBreakpoints()
        {
            try
            {
                if (Debuger == null || !Debuger.Debugging)
                {
                    return;
                }
                // Source breakpoints come only from open documents, one entry per file path and
                // line. Closed files contribute none.
                List<Breakpoint> srcList = new List<Breakpoint>();
                List<FormDocument> docs = GetOpenDocuments();
                for (int i = 0; i < docs.Count; i++)
                {
                    List<int> lines = docs[i].BreakpointLines;
                    for (int j = 0; j < lines.Count; j++)
                    {
                        Breakpoint bp = new Breakpoint();
                        bp.FilePath = docs[i].FilePath;
                        bp.Line = lines[j];
                        srcList.Add(bp);
                    }
                }
                // 反汇编窗口第n行对应地址n-1
                List<Breakpoint> disList = new List<Breakpoint>();
                List<int> disLines = _disassemblyForm.BreakpointLines;
                for (int i = 0; i < disLines.Count; i++)
                {
                    Breakpoint bp = new Breakpoint();
                    // The empty FilePath marks these entries as disassembly lines rather than
                    // source lines.
                    bp.FilePath = "";
                    bp.Line = disLines[i];
                    disList.Add(bp);
                }

                // Distinct removes duplicate addresses before they are counted against the limit.
                // Example: two source lines that map to one address are sent once.
                List<uint> addrs = Debuger.GetBreakpointAddrs(srcList, disList).Distinct().ToList();
                // 一个命令最多28个断点: Dat[0]为个数, 之后每个地址2字节(低字节在前)
                int count = Math.Min(addrs.Count, 28);
                // Example: 30 distinct addresses give count 28. A notice is printed, and only the
                // first 28 in list order are sent.
                if (addrs.Count > count)
                {
                    MessageForm.ShowOutputString(string.Format("\r\n断点太多,只下载了前{0}个断点", count));
                }
                Commands.CmdSetBreakpoint.Dat[0] = (byte)count;
                for (int i = 0; i < count; i++)
                {
                    // Each address is split into two bytes, low byte first, and only the low 16
                    // bits are sent. Example: address 0x1234 at i = 0 puts 0x34 in Dat[1] and 0x12
                    // in Dat[2].
                    Commands.CmdSetBreakpoint.Dat[1 + 2 * i] = (byte)(addrs[i] & 0xFF);
                    Commands.CmdSetBreakpoint.Dat[2 + 2 * i] = (byte)((addrs[i] >> 8) & 0xFF);
                }
                // Sent even when count is 0, so after all breakpoints are cleared the device
                // receives an empty list.
                Commands.CmdSetBreakpoint.SendForAck();
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 调试开始: 调试菜单可用, 显示调试窗口, 下载断点
        /// </summary>
        private void DbgManager_OnDebugStart(object sender, DebugEventArgs e)
        {
            if (InvokeRequired)
            {
                // BeginInvoke requeues the event on the UI thread without blocking the thread that
                // raised it.
                BeginInvoke(new EventHandler<DebugEventArgs>(DbgManager_OnDebugStart), sender, e);
                return;
            }
            // Controls switch to debug mode first and the windows are shown. Breakpoints are
            // downloaded last, because DoDownloadBreakpoints sends nothing unless a session is
            // running.
            SetDebugModeControlState();
            ShowDebugWindows();
            DoDownloadBreakpoints();
        }

        /// <summary>
        /// 调试结束: 回到编辑状态, 隐藏调试窗口, 清除PC行
        /// </summary>
        private void DbgManager_OnDebugExit(object sender, DebugEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<DebugEventArgs>(DbgManager_OnDebugExit), sender, e);
                return;
            }
            SetEditModeControlState();
            HideDebugWindows();
            // Resets disassembly mode, so the next session starts in source mode.
            Program.IsDisassemblyDebuger = false;
            List<FormDocument> docs = GetOpenDocuments();
            for (int i = 0; i < docs.Count; i++)
            {
                // SetPCLine(0) removes the PC marker. 0 is the same no-line value that
                // _debugManager_OnUpdatePcValue uses.
                docs[i].SetPCLine(0);
            }
        }

        /// <summary>
        /// PC改变: 在PC所在的文件中标出PC行, 其他文档清除PC行
        /// </summary>
        private void _debugManager_OnUpdatePcValue(object sender, DebugUpdateValueEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler<DebugUpdateValueEventArgs>(_debugManager_OnUpdatePcValue), sender, e);
                return;
            }
            try
            {
                FormDocument pcDoc = null;
                // An empty path or a line of 0 means the PC has no source line. pcDoc then stays
                // null and every document's marker is cleared.
                if (!string.IsNullOrEmpty(e.FilePath) && e.Line > 0)
                {
                    if (Program.IsDisassemblyDebuger)
                    {
                        // 在反汇编窗口中调试时不切换到源文件, 只标出已打开的文件
                        pcDoc = DocFormManager.FindDocumentForm(e.FilePath);
                    }
                    else if (File.Exists(e.FilePath))
                    {
                        // In source mode the PC is followed into files that are not open yet:
                        // ShowDocument opens the file and brings it forward.
                        pcDoc = DocFormManager.ShowDocument(e.FilePath);
                    }
                }
                List<FormDocument> docs = GetOpenDocuments();
                for (int i = 0; i < docs.Count; i++)
                {
                    // Compared by reference. Every other document loses its marker before the PC
                    // document gets one, so at most one marker remains.
                    if (docs[i] != pcDoc)
                    {
                        docs[i].SetPCLine(0);
                    }
                }
                if (pcDoc != null)
                {
                    pcDoc.SetPCLine(e.Line);
                    if (!Program.IsDisassemblyDebuger)
                    {
                        // Scrolls to the PC only in source mode. In disassembly mode the source
                        // view stays where the user left it.
                        pcDoc.Editor.GotoLine(e.Line, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 所有已打开的文档 (不在项目中的文件也算)
        /// </summary>
        private List<FormDocument> GetOpenDocuments()
        {
            // Returns a copy, so callers can open or close documents while looping without
            // changing the list they iterate.
            return new List<FormDocument>(DocFormManager.DocumentForms);
        }
        #endregion

        #region EEPROM
        private void readEEPROMToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Reads first, then shows. If ReadEEPROM throws, the view is not shown, and the
                // finally block hides the notice window either way.
                ReadEEPROM();
                ShowEEPROMView();
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                msgFrmHide();
            }
        }

        private void loadEEPROMFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoWriteEEPROM();
        }

        private void exportEEPORMDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoExportEEPROMData();
        }

        private void eepromEraseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoEraseEEPROM();
        }

        /// <summary>
        /// 检测设备的EEPROM能否读取, 结果放在IDEGlobal.DeviceEepromValid
        /// </summary>
        public void CheckEeprom()
        {
            try
            {
                // A null project, chip or EEPROM throws inside the try. That only marks the device
                // as invalid.
                IDE.Src.Chip curChip = PrjManager.CurProject.CurChip;
                // The buffer holds one uint per EEPROM entry, sized from the chip. The data read
                // is discarded; only whether the read succeeds matters.
                uint[] eeDat = new uint[curChip.EEPROM.Size];
                ReadEEPROM(curChip, eeDat);
                IDEGlobal.DeviceEepromValid = true;
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                // Any failure, including having no device, sets false. It is logged but never
                // shown to the user.
                IDEGlobal.DeviceEepromValid = false;
            }
        }
        #endregion

        #region 选项 工具 窗口 帮助
        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DoAppSettings();
        }

        /// <summary>
        /// 读取设备信息并显示
        /// </summary>
        private void readDeviceInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Connects with argument 0 and needs no open project. Reading code and the
                // firmware check pass the chip's DebugChipID instead.
                DebugDevice.ConnectDevice(0);
                DeviceVersionInfo info = DebugDevice.GetDeviceVersionInfo();
                // The notice window is hidden before the result box so it does not sit over it.
                // The finally block hides it again, which msgFrmHide allows.
                msgFrmHide();
                MessageBox.Show(string.Format("设备类型: {0}\r\n设备版本: {1}\r\n版本信息: {2}\r\n序列号: {3}",
                    info.Type, info.Version, info.VersionString, info.SerialNumber), @"设备信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                msgFrmHide();
            }
        }

        /// <summary>
        /// 从仿真器读回程序代码, 显示在输出窗口
        /// </summary>
        private void readCodeMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (PrjManager.CurProject == null || PrjManager.CurProject.CurChip == null)
                {
                    throw (new Exception(@"请打开项目后再操作"));
                }
                IDE.Src.Chip curChip = PrjManager.CurProject.CurChip;
                // 下载过就读下载的长度, 否则读整个用户程序区(每字2字节)
                int len = curChip.UserRomSize * 2;
                if (Debuger != null && Debuger.MachCodes != null)
                {
                    len = Debuger.MachCodes.Length;
                }
                // Connects only when no connection is open, so a connection that already exists,
                // such as one from a running session, is reused.
                if (!UsbHID.Connected)
                {
                    DebugDevice.ConnectDevice(curChip.DebugChipID);
                }
                byte[] code = new byte[len];
                // Reads in chunks of at most USB_DATA_LEN bytes, and the last chunk is shorter.
                // Example: if USB_DATA_LEN were 64 and len 150, the reads would be 64, 64 and 22
                // bytes at word addresses 0, 32 and 64.
                for (int offset = 0; offset < len; offset += Commands.USB_DATA_LEN)
                {
                    // 地址是字地址, 长度是字节数
                    int n = Math.Min(Commands.USB_DATA_LEN, len - offset);
                    // Halving the byte offset gives the word address. Address and length each go
                    // out as two bytes, low byte first.
                    int addr = offset / 2;
                    Commands.CmdReadCode.Dat[0] = (byte)(addr & 0xFF);
                    Commands.CmdReadCode.Dat[1] = (byte)((addr >> 8) & 0xFF);
                    Commands.CmdReadCode.Dat[2] = (byte)(n & 0xFF);
                    Commands.CmdReadCode.Dat[3] = (byte)((n >> 8) & 0xFF);
                    Commands.CmdReadCode.SendForData();
                    // Copies n bytes of data from ReadBuf, starting at index 6, into place at
                    // offset.
                    Array.Copy(Commands.CmdReadCode.ReadBuf, 6, code, offset, n);
                }

                // 每行8个字: "0000: 2803 0000 ..."
                StringBuilder sb = new StringBuilder();
                sb.Append("\r\n读取代码:\r\n");
                // Integer division: when len is odd, its last byte is left out of the dump.
                int words = len / 2;
                for (int i = 0; i < words; i++)
                {
                    if (i % 8 == 0)
                    {
                        sb.AppendFormat("{0:X4}:", i);
                    }
                    // Builds each word low byte first. Example: bytes 0x03 then 0x28 print as
                    // 2803.
                    sb.AppendFormat(" {0:X4}", code[2 * i] | (code[2 * i + 1] << 8));
                    // A row ends after every eighth word and after the last word, so a short last
                    // row still gets CRLF. Example: 10 words give rows 0000 and 0008, the second
                    // with two words.
                    if (i % 8 == 7 || i == words - 1)
                    {
                        sb.Append("\r\n");
                    }
                }
                // The output view is brought forward before writing, so the dump is visible at
                // once.
                ShowOutputView();
                MessageForm.ShowOutputString(sb.ToString());
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                msgFrmHide();
            }
        }

        /// <summary>
        /// 测试仿真器连接
        /// </summary>
        private void testToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            try
            {
                int state = DebugDevice.ConnectDevice(0);
                // Prints whatever status value ConnectDevice returned.
                MessageForm.ShowOutputString(string.Format("\r\n仿真器连接正常,状态:{0}\r\n", state));
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            finally
            {
                msgFrmHide();
            }
        }

        /// <summary>
        /// 打开程序目录下的烧录软件
        /// </summary>
        private void toolStripButtonOpenWriter_Click(object sender, EventArgs e)
        {
            try
            {
                // The path is fixed relative to the IDE's startup folder. A missing executable
                // gives a message instead of an exception.
                string writerPath = Path.Combine(Path.Combine(Application.StartupPath, "Writer"), "Writer.exe");
                if (!File.Exists(writerPath))
                {
                    MessageBox.Show(string.Format("没有找到烧录软件:{0}", writerPath), @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                ProcessStartInfo psi = new ProcessStartInfo(writerPath);
                // The writer starts with its own folder as working directory. The IDE does not
                // wait for it to exit.
                psi.WorkingDirectory = Path.GetDirectoryName(writerPath);
                Process.Start(psi);
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void menuWindowNewWindow_Click(object sender, EventArgs e)
        {
            try
            {
                DocFormManager.NewDocument();
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void menuWindowCloseAllWindow_Click(object sender, EventArgs e)
        {
            DocFormManager.CloseAllForm();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBox about = new AboutBox();
            about.ShowDialog();
        }

        private void helpToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            DoHelp();
        }

        /// <summary>
        /// 手动检测固件更新: 没有项目或没有设备时告诉用户
        /// </summary>
        private void MenuItemUpdate_Click(object sender, EventArgs e)
        {
            // Marks this check as user-started. updateStart reads the flag and resets it before
            // doing anything else.
            _updateManual = true;
            // Runs on a separate thread, so probing the USB device does not freeze the window. The
            // window Handle is passed as the thread argument.
            System.Threading.Thread tUpdate = new System.Threading.Thread(updateStart);
            tUpdate.Start(Handle);
        }

        /// <summary>
        /// 固件检测 (在后台线程中): 先看有没有设备应答, 有设备再在界面线程中连接设备、切换到当前项目的芯片并检查固件。
        /// 启动时的检测 (_updateManual为false) 没有项目或设备时不提示。
        /// </summary>
        private void updateStart(object hwnd)
        {
            // Copied to a local and cleared at once, so a later check that is not manual does not
            // inherit the flag.
            bool manual = _updateManual;
            _updateManual = false;
            try
            {
                Project prj = PrjManager.CurProject;
                IDE.Src.Chip chip = (prj == null) ? null : prj.CurChip;
                // With no project or chip, the check is only logged. The warning box appears only
                // for a manual check.
                if (chip == null)
                {
                    IDEGlobal.InfoOutput("Update check: no project");
                    if (manual)
                    {
                        ShowUpdateResult(@"没有打开的项目,请打开项目后再检测固件更新", MessageBoxIcon.Warning);
                    }
                    return;
                }
                // DeviceAnswers runs on this worker thread, before any UI work is queued.
                if (!DeviceAnswers())
                {
                    IDEGlobal.InfoOutput("Update check: no device");
                    if (manual)
                    {
                        ShowUpdateResult(@"没有检测到仿真器,请连接仿真器后再检测固件更新", MessageBoxIcon.Warning);
                    }
                    return;
                }
                // DebugDevice会显示提示窗口和更新对话框, 要在界面线程中执行
                Invoke((MethodInvoker)delegate
                {
                    try
                    {
                        // Debugging is checked again on the UI thread. A running session is never
                        // interrupted by a firmware check.
                        if (Debuger != null && Debuger.Debugging)
                        {
                            if (manual)
                            {
                                MessageBox.Show(@"项目正在仿真中,请退出调试后再检测固件更新", @"Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                            return;
                        }
                        // Order matters: connect with the chip's ID, switch the device to that
                        // chip, then check for newer firmware for it.
                        DebugDevice.ConnectDevice(chip.DebugChipID);
                        DebugDevice.SwitchToChip(chip);
                        DebugDevice.CheckDeviceUpdateNewBin(chip);
                        // The notice is hidden before the completion box. Automatic checks finish
                        // with no box at all.
                        msgFrmHide();
                        if (manual)
                        {
                            MessageBox.Show(@"固件检测完成", @"INFO", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Hidden in the catch as well, because the hide on the success path was
                        // skipped.
                        msgFrmHide();
                        IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                        if (manual)
                        {
                            MessageBox.Show(@"固件检测失败:" + ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Failures outside the Invoke block, including exceptions from Invoke itself, are
                // only logged, even for a manual check.
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 设备是否应答 (已连接的不重新打开, 以免打断调试)
        /// </summary>
        private static bool DeviceAnswers()
        {
            try
            {
                if (!UsbHID.Connected)
                {
                    UsbHID.UsbInit(DebugDevice.PID, DebugDevice.VID);
                }
                // Connected is read again after UsbInit, so an init that finds no device returns
                // false. An exception also returns false and is logged at debug level only.
                return UsbHID.Connected;
            }
            catch (Exception ex)
            {
                IDEGlobal.DebugOutput(ex.Message);
                return false;
            }
        }

        private void ShowUpdateResult(string msg, MessageBoxIcon icon)
        {
            // BeginInvoke because the caller is the worker thread. The worker does not wait for
            // the user to close the box.
            BeginInvoke((MethodInvoker)delegate
            {
                MessageBox.Show(msg, @"固件更新", MessageBoxButtons.OK, icon);
            });
        }
        #endregion

        #region 工具条
        private void toolStripButtonComments_Click_1(object sender, EventArgs e)
        {
            DoComments();
        }

        private void toolStripButtonUncomments_Click_1(object sender, EventArgs e)
        {
            DoUnComments();
        }

        private void toolStripButtonNvgForward_Click(object sender, EventArgs e)
        {
            DoForward();
        }

        private void toolStripButtonNvgBackward_Click(object sender, EventArgs e)
        {
            DoBackward();
        }

        private void toolStripButtonFind_Click(object sender, EventArgs e)
        {
            DoFind();
            // Opens the find dialog first and then fills in the toolbar text, if any, so the
            // dialog starts with what the user typed.
            if (toolStripTextBoxFind.Text != "")
            {
                FindWindow.SetFindDlgFindString(toolStripTextBoxFind.Text);
            }
        }

        private void toolStripButtonFoundPrev_Click(object sender, EventArgs e)
        {
            // Previous searches upwards and Next searches downwards, both for the toolbar text.
            FindInActiveDocument(true);
        }

        private void toolStripButtonNext_Click(object sender, EventArgs e)
        {
            FindInActiveDocument(false);
        }

        /// <summary>
        /// 在当前文档中查找工具条输入框中的文字
        /// </summary>
        private void FindInActiveDocument(bool searchUp)
        {
            try
            {
                // Needs an active document and non-empty text. Otherwise the command does nothing.
                if (ActivateDocumentForm == null || toolStripTextBoxFind.Text == "")
                {
                    return;
                }
                // Only the search text and direction are set. Every other search option keeps
                // SearchParam's default.
                SearchParam param = new SearchParam();
                param.FindWhatString = toolStripTextBoxFind.Text;
                param.SearchUp = searchUp;
                if (!ActivateDocumentForm.FindNext(param))
                {
                    MessageBox.Show(string.Format("找不到\"{0}\"", param.FindWhatString), @"查找", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion

        #region 查找窗口
        /// <summary>
        /// 查找窗口的操作: 在当前文档中查找/替换, 或在当前项目的文件中查找
        /// </summary>
        private void FindWindow_onFindWindowAction(object sender, FindWindowActionEventArgs e)
        {
            try
            {
                if (e.Param == null || string.IsNullOrEmpty(e.Param.FindWhatString))
                {
                    return;
                }
                // Find in files is handled before the active-document check, so it works with no
                // document open.
                if (e.Action == "FindInFiles")
                {
                    FindInFiles(e.Param);
                    return;
                }
                if (ActivateDocumentForm == null)
                {
                    MessageBox.Show(@"没有打开的文档", @"查找", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                // Action names other than the three cases fall through the switch and do nothing.
                switch (e.Action)
                {
                    case "FindNext":
                        if (!ActivateDocumentForm.FindNext(e.Param))
                        {
                            MessageBox.Show(string.Format("找不到\"{0}\"", e.Param.FindWhatString), @"查找", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        break;
                    case "ReplaceNext":
                        if (!ActivateDocumentForm.ReplaceNext(e.Param))
                        {
                            MessageBox.Show(string.Format("找不到\"{0}\"", e.Param.FindWhatString), @"替换", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        break;
                    case "ReplaceAll":
                        // ReplaceAll always reports its count, including 0.
                        int count = ActivateDocumentForm.ReplaceAll(e.Param);
                        MessageBox.Show(string.Format("共替换了{0}处", count), @"替换", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        break;
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// 在当前项目的文件中查找 (没有项目时查当前文档), 结果列在查找结果窗口中;
        /// 已打开的文件查编辑器中的内容
        /// </summary>
        private void FindInFiles(SearchParam param)
        {
            List<string> files = new List<string>();
            if (PrjManager.CurProject != null)
            {
                // All of the project's files are searched, whether or not they are open.
                List<IDEDocument> docs = PrjManager.CurProject.GetFiles(null, null, null);
                for (int i = 0; i < docs.Count; i++)
                {
                    files.Add(docs[i].Path);
                }
            }
            else if (ActivateDocumentForm != null && !string.IsNullOrEmpty(ActivateDocumentForm.FilePath))
            {
                files.Add(ActivateDocumentForm.FilePath);
            }

            OutputListControl resultList = MessageForm.FrmFindInFiles;
            // The result list and the match counter are reset before each search, so the total
            // printed at the end covers this search only.
            resultList.ClearMessage();
            CurSearcher.MatchedCount = 0;
            for (int i = 0; i < files.Count; i++)
            {
                FormDocument doc = DocFormManager.FindDocumentForm(files[i]);
                if (doc != null)
                {
                    // Open files are searched in the editor's text, so unsaved edits are found and
                    // line numbers match what the user sees.
                    CurSearcher.ContentString = doc.Editor.Text;
                }
                else if (File.Exists(files[i]))
                {
                    // Closed files are read from disk with Encoding.Default. Paths that exist
                    // neither as an open document nor as a file are skipped.
                    CurSearcher.ContentString = File.ReadAllText(files[i], Encoding.Default);
                }
                else
                {
                    continue;
                }
                // Each match adds an entry such as file(12): text, with the path and line number
                // stored alongside the text.
                CurSearcher.SearchAllInFile(files[i], param, new EventHandler<SearcherEventArgs>((s, a) =>
                    resultList.AddItem(string.Format("{0}({1}): {2}", a.FilePath, a.LineNum, a.LineString.Trim()), a.FilePath, a.LineNum)));
            }
            // Ends with a summary line giving the search text and the total number of matches.
            resultList.AddLine(string.Format("查找\"{0}\"完成,共找到{1}处", param.FindWhatString, CurSearcher.MatchedCount));
            ShowOutputView();
            MessageForm.ShowFindInFilesPage();
        }
        #endregion

        #region 文档窗口
        /// <summary>
        /// 把文档加到文档区 (一个文档一页) 并设为当前文档; 已加入的文档只切换到它的页
        /// </summary>
        public void AddDocumentForm(FormDocument doc)
        {
            // 当前文档跟着文档区的选中页
            dockManager.ActiveDocumentChanged -= new EventHandler(dockManager_ActiveDocumentChanged);
            // Removing before adding keeps exactly one subscription, however many documents are
            // added. Removing a handler that is not attached does nothing.
            dockManager.ActiveDocumentChanged += new EventHandler(dockManager_ActiveDocumentChanged);

            // A document with no parent has not been placed yet, so it gets a new page titled with
            // its Text. A placed document just has its page activated.
            if (doc.Parent == null)
            {
                dockManager.AddDocument(doc, doc.Text);
            }
            else
            {
                dockManager.ActivateDocument(doc);
            }
            // Set directly as well, rather than waiting for the dock event, so the new document is
            // current at once.
            ActivateDocumentForm = doc;
        }

        private void dockManager_ActiveDocumentChanged(object sender, EventArgs e)
        {
            // The as cast yields null when the active page is not a FormDocument, which clears
            // ActivateDocumentForm.
            FormDocument doc = dockManager.ActiveDocument as FormDocument;
            ActivateDocumentForm = doc;
            if (doc != null)
            {
                // Activating a source document leaves disassembly mode, so run-to-cursor and PC
                // tracking follow source again.
                Program.IsDisassemblyDebuger = false;
            }
        }

        /// <summary>
        /// 隐藏上电检测的提示窗口
        /// </summary>
        public void msgFrmHide()
        {
            // Does nothing if the notice window was never created, so callers can call this
            // freely, even twice.
            if (msgFrm == null)
            {
                return;
            }
            if (msgFrm.IsDisposed)
            {
                // 被关掉的窗口下次显示时重新创建
                msgFrm = null;
                return;
            }
            // Hidden, not closed, so the same window can be shown again later.
            msgFrm.Hide();
        }
        #endregion
    }
}
