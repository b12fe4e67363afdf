/*
 * Implements the main window's edit, find, file, project, compile, settings and navigation
 * commands. Most edit commands pass straight to ActivateDocumentForm and do nothing when no
 * document is active; copy and find use the disassembly editor instead while
 * Program.IsDisassemblyDebuger is set. Project commands work through PrjManager and DocFormManager
 * and share the savePromptShow flag, which new and open set and which DoCloseProjects reads before
 * prompting to save. Nearly every method catches any exception, writes its message and stack trace
 * to IDEGlobal.ErrorOutput and shows an error box, so callers see a failure only as a null or
 * false result. Actions that would change a project under a running debug session first check
 * Debuger.Debugging and either refuse or exit the session.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using IDE.Src.GUIs;
using OutputFormatter;
using ZGuiDoc;
using ZDebug;
using ZDockManager;

namespace IDE
{
    public partial class FormMain : Form
    {
        #region 自定义函数
        public void DoUndo()
        {
            if (ActivateDocumentForm != null)
            {
                ActivateDocumentForm.DoUndo();
            }
        }
        public void DoRedo()
        {
            if (ActivateDocumentForm != null)
            {
                ActivateDocumentForm.DoRedo();
            }
        }
        public void DoCut()
        {
            if (ActivateDocumentForm != null)
            {
                ActivateDocumentForm.DoCut();
            }
        }
        public void DoCopy()
        {
            // In disassembly debugging the copy comes from the disassembly editor, and the return
            // keeps it from also copying from the active document.
            if (Program.IsDisassemblyDebuger)
            {
                _disassemblyForm.Editor.DoCopy();
                return;
            }
            if (ActivateDocumentForm != null)
            {
                ActivateDocumentForm.DoCopy();
            }
        }
        public void DoPaste()
        {
            // When the toolbar find box has focus, clipboard text replaces the whole box content
            // rather than being inserted at the caret; non-text clipboard data leaves the box
            // unchanged.
            if (toolStripTextBoxFind.Focused)
            {
                IDataObject iData = Clipboard.GetDataObject();
                if (iData.GetDataPresent(DataFormats.Text))
                {
                    this.toolStripTextBoxFind.Text = (string)iData.GetData(DataFormats.Text);
                }
            }
            else
            {
                if (ActivateDocumentForm != null)
                {
                    ActivateDocumentForm.DoPaste();
                }
            }
        }
        public void DoDelete()
        {
            if (ActivateDocumentForm != null)
            {
                ActivateDocumentForm.DoDelete();
            }
        }
        public void DoSelectAll()
        {
            if (ActivateDocumentForm != null)
            {
                ActivateDocumentForm.DoSelectAll();
            }
        }
        public void DoFind()
        {
            try
            {
                // Owning the find window keeps it tied to the main form; the dialog mode is
                // switched before the search text is seeded so the seed goes into the visible
                // mode.
                FindWindow.Owner = this;
                FindWindow.BringToFront();
                FindWindow.ShowFindDialog();
                // The selected text seeds the search: the disassembly editor's selection while
                // disassembly debugging, otherwise the active document's; with neither, the
                // previous search text stays.
                if (Program.IsDisassemblyDebuger)
                {
                    FindWindow.SetFindDlgFindString(_disassemblyForm.Editor.ActiveTextAreaControl.TextArea.SelectionManager.SelectedText);
                }
                else if (ActivateDocumentForm != null)
                {
                    FindWindow.SetFindDlgFindString(ActivateDocumentForm.Editor.ActiveTextAreaControl.TextArea.SelectionManager.SelectedText);
                }
                FindWindow.Show();
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        public void DoReplace()
        {
            try
            {
                FindWindow.Owner = this;
                FindWindow.BringToFront();
                FindWindow.ShowReplaceDialog();
                // Unlike DoFind, the selection seeds the replace dialog only when a project is
                // open; without one the dialog opens with its previous text.
                if (PrjManager.CurProject != null)
                {
                    if (Program.IsDisassemblyDebuger)
                    {
                        FindWindow.SetReplaceDlgFindString(_disassemblyForm.Editor.ActiveTextAreaControl.TextArea.SelectionManager.SelectedText);
                    }
                    else if (ActivateDocumentForm != null)
                    {
                        FindWindow.SetReplaceDlgFindString(ActivateDocumentForm.Editor.ActiveTextAreaControl.TextArea.SelectionManager.SelectedText);
                    }
                }
                FindWindow.Show();
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        public void DoNewFile()
        {
            try
            {
                FormNewFile newFileDialog = new FormNewFile();
                // The dialog starts in the process working directory, or in the current project's
                // folder when one is open.
                newFileDialog.Dir = Environment.CurrentDirectory;

                if (PrjManager.CurProject != null)
                {
                    newFileDialog.Dir = Path.GetDirectoryName(PrjManager.CurProject.ProjectPath);
                }
                if (newFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The file is created on disk before ShowDocument opens it, so the editor
                    // loads an existing file.
                    IDEDocument doc = new IDEDocument(newFileDialog.Path);
                    doc.CreateFile();

                    DocFormManager.ShowDocument(newFileDialog.Path);
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Returns the project the files went into plus every chosen path, including paths that
        /// AddFile rejected; on cancel it returns the current project (possibly null) and an empty
        /// list, and null only when an exception is caught.
        /// </summary>
        public Tuple<Project, List<string>> DoAddFile()
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog();
                dlg.Filter = @"Files(*.h;*.inc;*.ash;*.c;*.asm)|*.h;*.inc;*.ash;*.c;*.asm|All Files(*.*)|*.*";
                dlg.Multiselect = true;
                Project prj = PrjManager.CurProject;
                List<string> newFilePathList = new List<string>();
                // With a project open the dialog starts in its folder.
                if (prj != null)
                {
                    dlg.InitialDirectory = Path.GetDirectoryName(prj.ProjectPath);
                }
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    var n = dlg.FileNames.Count();
                    for (int i = 0; i < n; ++i)
                    {
                        string path = dlg.FileNames[i];
                        newFilePathList.Add(path);

                        // With no project open, the first selected file creates one: for a chosen
                        // "D:\w\main.c" the project path becomes "D:\w\main" with Project.PRJ_EXT
                        // and its folder is "D:\w"; later files in the same selection join that
                        // project.
                        if (prj == null)
                        {
                            prj = new Project();
                            prj.OwnerManager = PrjManager;
                            prj.ProjectPath = Path.ChangeExtension(path, Project.PRJ_EXT);

                            prj.CurFileManager.DiskDirectory = Path.GetDirectoryName(prj.ProjectPath);
                            PrjManager.AddProject(prj);
                        }
                        // Only files AddFile accepts mark the project as changed, so a selection
                        // of already-present or rejected files leaves it clean.
                        if (PrjManager.AddFile(prj, path, null))
                        {
                            prj.Changed(true);
                        }
                    }
                }
                return new Tuple<Project, List<string>>(prj, newFilePathList);
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return null;
        }

        public void DoSaveDocument()
        {
            try
            {
                if (ActivateDocumentForm != null)
                {
                    ActivateDocumentForm.SaveDocument();
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        public void DoCompile(Project prj)
        {
            try
            {
                // A null project returns quietly, before any UI state is touched.
                if (null == prj) return;

                // Only files ending in .c or .asm count; a project without them raises an error
                // that the catch shows and that re-enables the UI.
                List<IDEDocument> fileList = prj.GetFiles(".c;.asm", null, null);
                if (fileList.Count <= 0)
                {
                    throw (new Exception(@"没有找到可编译的文件"));
                }

                Encoding GBK_encoding = Encoding.GetEncoding(@"GBK");
                Encoding GB2312_encoding = Encoding.GetEncoding(@"GB2312");
                Encoding GB18030_encoding = Encoding.GetEncoding(@"GB18030");

                // Files detected as ASCII or one of the three Chinese encodings are left as they
                // are; any other file is read with File.ReadAllText and written back as UTF-8
                // bytes, which Encoding.GetBytes writes without a byte-order mark.
                for (int i = 0; i < fileList.Count; ++i)
                {
                    Encoding encoding = FileEncodingAnalyzer.GetEncoding(fileList[i].Path);
                    if ((encoding != Encoding.ASCII)
                      && (encoding != GBK_encoding)
                      && (encoding != GB2312_encoding)
                      && (encoding != GB18030_encoding))
                    {
                        string text = File.ReadAllText(fileList[i].Path);
                        byte[] sourceBytes = System.Text.Encoding.UTF8.GetBytes(text);
                        File.WriteAllBytes(fileList[i].Path, sourceBytes);
                    }
                }

                // Compilation starts only if the project saves; a failed save returns without
                // clearing output or marks.
                if (prj.Save())
                {
                    // Any running debug session ends before compiling, so the build does not run
                    // alongside it.
                    if (this.Debuger != null)
                    {
                        this.Debuger.ExitDebug();
                    }
                    ShowOutputView();
                    _messageInfoFrom.FrmOutput.ClearMessage();
                    // Old error and warning marks are cleared first so the editor shows only this
                    // build's results.
                    prj.ClearAllErrorMarks(null);
                    prj.ClearAllWarningMarks(null);

                    // The configuration comes from the toolbar combo box text, not from the
                    // project, so an unsaved choice there still takes effect.
                    this.CompilerManager.CompileConfiguration = toolStripComboBoxProjectCompileVersion.Text;
                    this.CompilerManager.MainForm = this;
                    // This is called with false just before StartCompile and with true from the
                    // catch block, so the two calls pair up around a compile.
                    commandExe_OnFinishedAll_updateUI(false);
                    CompilerManager.StartCompile(prj);
                    compileConfigurationChanged = false;
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message +ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                commandExe_OnFinishedAll_updateUI(true);
            }
        }

        public Project DoNewProject()
        {
            try
            {
                // A running debug session must end before a new project is made; choosing Cancel
                // leaves everything as it was and returns null.
                if (this.Debuger!=null&&Debuger.Debugging)
                {
                    if (MessageBox.Show(@"项目正在仿真中,需要退出吗?",@"Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                    {
                      return null;  
                    }
                    Debuger.ExitDebug();
                }

                FormNewProject dlg = new FormNewProject(this);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    Project prj = dlg.GetNewProject();
                    prj.OwnerManager = PrjManager;

                    // A project whose path is already open raises an error, which the catch shows;
                    // the method then returns null without adding it.
                    if (PrjManager.FindProject(prj.ProjectPath) != null)
                    {
                        throw (new Exception(string.Format("项目:[{0}] 已经被打开", prj.ProjectPath)));
                    }
                    PrjManager.AddProject(prj);
                    // The new project is saved right after it is added, so its file exists on disk
                    // before any edit.
                    prj.Save();

                    // Navigation history from the previous project is dropped, and savePromptShow
                    // is set so closing this project asks about unsaved work.
                    DocFormManager.RollBackList.Clear();
                    this.savePromptShow = true;
                    return prj;
                }
                return null;
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return null;
        }


        public Project DoOpenProject()
        {
            // The dialog is created outside the try so the catch can name the chosen file in its
            // message.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = Project.PRJ_OPEN_FILTER;
            try
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    string path = dlg.FileName;
                    // A project with the old extension is converted first: it is read with
                    // OpenRenvitiaFile, written beside the old file under Project.PRJ_EXT, and the
                    // new file is the one opened; the old file stays in place.
                    if (Path.GetExtension(path) == Project.PRJ_EXT_OLD)
                    {
                        string oldProjectPath = path;
                        path = Path.ChangeExtension(path, Project.PRJ_EXT);
                        ProjectFile projectFile = new ProjectFile();
                        projectFile.OpenRenvitiaFile(oldProjectPath);
                        projectFile.HsprjFileFolder.FolderPath = Path.GetDirectoryName(path);
                        projectFile.ProjectPath = path;
                        projectFile.SaveFile();
                        MessageBox.Show("选择该项目类型之后必须重新配置config选项");
                    }
                    // The working directory moves to the project folder before the duplicate
                    // check, so it changes even when the open is refused.
                    Environment.CurrentDirectory = Path.GetDirectoryName(path);

                    if (PrjManager.FindProject(path) != null)
                    {
                        throw (new Exception(string.Format("项目:[{0}] 已经被打开", path)));
                    }

                    Project prj = PrjManager.OpenProject(path);
                    dockManager.ShowWindow(dockWndProject);
                    DocFormManager.RollBackList.Clear();
                    // An empty configuration falls back to Project.DEFAULT_CONFIG, and the toolbar
                    // combo box is synced to it because DoCompile reads the configuration from
                    // that box.
                    if (PrjManager.CurProject.Configuration == "")
                    {
                        PrjManager.CurProject.Configuration = Project.DEFAULT_CONFIG;
                    }

                    this.toolStripComboBoxProjectCompileVersion.Text = PrjManager.CurProject.Configuration;
                    this.savePromptShow = true;
                    return prj;
                }
                return null;
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(string.Format(@"项目{0}打开失败:{1}", dlg.FileName, ex.Message), @"Error", MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
            return null;
        }

        public void DoSaveProject(Project prj)
        {
            try
            {
                // A null project returns without saving; after a save the window title shows the
                // application name and the project path.
                if (null == prj) return;

                prj.Save();
                this.Text = string.Format("{0} - {1}", AppName, prj.ProjectPath);
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        public void DoSaveAsProject(Project prj)
        {
            try
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = Project.PRJ_SAVEAS_FILTER;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The dialog is shown even for a null project; the null check only stops
                    // SaveAs after the user confirms a file name.
                    if (null == prj) return;
                    prj.SaveAs(dlg.FileName);
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        public bool DoCloseProject(Project prj)
        {
            try
            {
                if (null == prj) return false;
                // Closing one project goes through the same prompt and close path as closing
                // several; this method returns false in every path.
                DoCloseProjects(new List<Project>() { prj });
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return false;
        }

        public void DoProjectSettings(Project prj)
        {
            try
            {
                if (null == prj)
                {
                    throw (new Exception(@"当前项目为空"));
                }

                // The chip name is recorded before the dialog so a chip change made inside Project
                // Settings can be detected afterwards.
                string oldChipType = prj.CurChip.Name;

                FormProjectSettings dlg = new FormProjectSettings(this);
                dlg.Init(prj);
                // Only OK marks the project changed; the chip comparison below runs whatever the
                // dialog returned.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    prj.Changed(true);
                }
                // After a chip change the configuration words are reset to 20 zero words and the
                // code option dialog opens so they can be set for the new chip.
                if (oldChipType != prj.CurChip.Name)
                {
                    prj.ConfigValues = new UInt32[20];
                    DoSetCodeOption(prj);
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        public void DoProjectProperties(Project prj)
        {
            IDE.Src.GUIs.FormProjectProperties projectPropertyDlg = new IDE.Src.GUIs.FormProjectProperties();
            // The dialog shows the project's ToString text; prj is used without a null check here.
            projectPropertyDlg.SetProjectInformation(prj.ToString());
            projectPropertyDlg.ShowDialog();
        }
        /// <summary>
        /// Without setCodeOption only the chip changes: Project Settings (DoProjectSettings) sets the
        /// configuration words once its dialog has closed.
        /// </summary>
        public void DoChangeChip(Project prj, bool setCodeOption = true)
        {
            // A chip change needs a null-safe dialog result and a different chip name; choosing
            // the current chip or cancelling leaves changed false and skips the code options.
            try
            {
                if (null == prj)
                {
                    throw (new Exception(@"当前项目为空"));
                }
                bool changed = false;
                FormChooseChip formChooseChip = new FormChooseChip();
                if (formChooseChip.ShowDialog() == DialogResult.OK)
                {
                    if (formChooseChip.Chip != null && prj.CurChip.Name != formChooseChip.Chip.Name)
                    {
                        // The chip cannot change during debugging; the method reports this and
                        // returns before touching the project.
                        if (this.Debuger != null && this.Debuger.Debugging)
                        {
                            MessageBox.Show(@"当前项目正在仿真中，芯片无法修改", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                        // The project is updated first, then the project view is told about the
                        // new chip name.
                        prj.OnChipChanged(formChooseChip.Chip);
                        this._projectFrom.OnChipNameChanged(prj);
                        changed = true;

                        // The EEPROM view is resized to the new chip's EEPROM size, or to 0 for a
                        // chip without EEPROM.
                        if (prj.CurChip.EEPROM != null)
                        {
                            EepromForm.ResetEEView(prj.CurChip.EEPROM.Size);
                        }
                        else
                        {
                            EepromForm.ResetEEView(0);
                        }
                    }
                }
                if (changed && setCodeOption)
                {
                    // The new chip's default configuration words replace the old ones before the
                    // code option dialog opens, so the dialog starts from the chip's defaults.
                    prj.ConfigValues = prj.CurChip.DefaultConfigWord;
                    DoSetCodeOption(prj);
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        private void DoSetCodeOption(Project prj)
        {
            try
            {
                if (null == prj)
                {
                    throw (new Exception(@"当前项目为空"));
                }
                // Init runs after CurProject is set, since the dialog is filled from that project.
                FormSetCodeOption dlg = new FormSetCodeOption();
                dlg.CurProject = prj;
                dlg.Init();
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Applying new configuration words during debugging needs the session to end
                    // first; answering No drops the dialog's values and leaves the project
                    // unchanged.
                    if (this.Debuger != null && this.Debuger.Debugging)
                    {
                        if(MessageBox.Show(@"当前项目正在仿真中，配置无法改变，需要退出仿真并保存修改吗？", @"Error", MessageBoxButtons.YesNo, MessageBoxIcon.Question)== DialogResult.No)
                        {
                            return;
                        }
                        Debuger.ExitDebug();

                    }
                    // The values are stored, then OnSetting runs and the project is marked
                    // changed; the confirmation box appears only after all three.
                    prj.ConfigValues = dlg.GetConfigValues();
                    prj.OnSetting();
                    prj.Changed(true);

                    MessageBox.Show(@"配置已保存", @"Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        private void DoOpenHeaderFile(Project prj)
        {
            try
            {
                if (null == prj)
                {
                    throw (new Exception(@"当前项目为空"));
                }
                IDE.Src.ExpandableParameter expandParameter = new Src.ExpandableParameter(prj);

                string filePath = null;
                // The language test ignores case; for "c" the chip's C include path is expanded,
                // for "asm" the assembly one, and for any other language filePath stays null when
                // passed on.
                string language = prj.GetDeduceLanguageType();
                if (language.ToLower() == @"c")
                {
                    filePath = expandParameter.GetExpandedParameterString(prj.CurChip.CLangInc);
                }
                else if (language.ToLower() == @"asm")
                {
                    filePath = expandParameter.GetExpandedParameterString(prj.CurChip.AsmInc);
                }
                DocFormManager.ShowDocument(filePath);
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        public void DoAppSettings()
        {
            try
            {
                FormAppSettings dlg = new FormAppSettings();
                dlg.Init(PrjManager.CurProject);
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // The EEPROM setting is read from the application settings after the dialog
                    // closes, so it reflects what the dialog just saved.
                    int enableEE = (AppSettingsLoader.GetProperty(@"eeprom-enable").ToLower() == @"true") ? 1 : 0;
                    bool showEE = false;
                    // The EEPROM window is shown only when the setting is on, a debug session is
                    // running and the current chip has EEPROM; in every other case it is hidden,
                    // including when not debugging.
                    if (enableEE == 1)
                    {
                        if (this.Debuger != null && this.Debuger.Debugging)
                        {
                            if (PrjManager.CurProject.CurChip.EEPROM != null)
                            {
                                showEE = true;
                            }
                        }
                    }
                    if (showEE)
                    {
                        this.menuViewEEPROMWindow.Enabled = true;
                        dockManager.ShowWindow(dockWndEeprom);
                        // When shown, the chip's EEPROM read commands join the debugger's read
                        // list, and when hidden they are removed, so the list follows the window
                        // state.
                        if (this.Debuger != null && this.Debuger.DebugerActuator.ReadDataCommandList != null)
                        {
                            PrjManager.CurProject.CurChip.AddEepromCommand(this.Debuger.DebugerActuator.ReadDataCommandList);
                        }
                    }
                    else
                    {
                        this.menuViewEEPROMWindow.Enabled = false;
                        dockManager.HideWindow(dockWndEeprom);
                        if (this.Debuger != null && this.Debuger.DebugerActuator.ReadDataCommandList != null)
                        {
                            PrjManager.CurProject.CurChip.DelEepromCommand(this.Debuger.DebugerActuator.ReadDataCommandList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        public void DoCloseAllFiles(Project prj)
        {
            // Every project file is checked, but only those with an open editor form are closed;
            // files not open are skipped.
            List<IDEDocument> fileList = prj.GetFiles(null, null, null);
            for (int i = 0; i < fileList.Count; ++i)
            {
                FormDocument doc = DocFormManager.FindDocumentForm(fileList[i].Path);
                if (doc != null)
                {
                    doc.Close();
                }
            }
        }

        public bool DoCloseProjects(List<Project> prjList)
        {
            try
            {
                // With savePromptShow unset this returns true at once, without prompting or
                // closing any project.
                if (!this.savePromptShow)
                {
                    return true;
                }

                List<IDEDocument> notSavedFileList = new List<IDEDocument>();
                string message = @"";
                for (int i = 0; i < prjList.Count; ++i)
                {
                    List<IDEDocument> list = prjList[i].GetNotSavedFiles(null, null);
                    string directory = Path.GetDirectoryName(prjList[i].ProjectPath);
                    string filePath = @"";

                    // A project is listed when it has unsaved files or is itself unsaved; an
                    // unsaved project with no unsaved files is listed with no file lines.
                    if (list.Count > 0 || !prjList[i].Saved)
                    {
                        #region 文件列表
                        // The project entry is its path relative to its folder, skipping the
                        // separator: for "D:\p\demo.prj" in "D:\p" the entry is "demo.prj".
                        message += prjList[i].ProjectPath.Substring(directory.Length + 1) + "\r\n";
                        string messageLine = @"";
                        for (int j = 0; j < list.Count; ++j)
                        {
                            filePath = list[j].Path;
                            // File entries keep their leading separator, for example
                            // "\src\main.c", and are indented under their project; a file outside
                            // the project folder keeps its whole path.
                            if (filePath.StartsWith(directory))
                                filePath = filePath.Substring(directory.Length);

                            messageLine += @"    " + filePath + "\r\n";

                            notSavedFileList.Add(list[j]);
                        }
                        message += messageLine + "\r\n";

                        #endregion
                    }
                }

                // The prompt appears only when at least one project was listed; otherwise closing
                // goes ahead directly.
                if (message != null && message.Length > 0)
                {
                    IDE.Src.GUIs.FormFileSavePrompt dlg = new IDE.Src.GUIs.FormFileSavePrompt();
                    dlg.Message = message;
                    DialogResult result = dlg.ShowDialog();
                    // Yes saves every project in the list; No clears NeedSave on the open forms of
                    // the unsaved files so they close without asking again; Cancel returns false
                    // and closes nothing. Any other result closes the projects without saving.
                    if (result == DialogResult.Yes)
                    {
                        for (int i = 0; i < prjList.Count; ++i)
                        {
                            prjList[i].Save();
                        }
                    }
                    else if (result == DialogResult.No)
                    {
                        for (int i = 0; i < notSavedFileList.Count; ++i)
                        {
                            FormDocument doc = DocFormManager.FindDocumentForm(notSavedFileList[i].Path);
                            if (doc != null)
                            {
                                doc.NeedSave = false;
                            }
                        }
                    }
                    else if (result == DialogResult.Cancel)
                    {
                        return false;
                    }
                }

                //清空历史
                DocFormManager.RollBackList.Clear();
                // Projects close from last to first; each header file form is looked up before its
                // project closes and is closed only when CloseProject reports success.
                for (int i = prjList.Count - 1; i >= 0; --i)
                {
                    string headerFilePath = prjList[i].GetHeaderFile();
                    FormDocument headerDoc = DocFormManager.FindDocumentForm(headerFilePath);
                    if (PrjManager.CloseProject(prjList[i]) && headerDoc != null)
                    {
                        headerDoc.Close();
                    }
                }

                if (prjList.Count == 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                IDEGlobal.ErrorOutput(ex.Message + ex.StackTrace);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            return false;
        }

        public void DoHelp()
        {
            IDE.Src.GUIs.FormManuals manualsDlg = new IDE.Src.GUIs.FormManuals();
            manualsDlg.ShowDialog();
        }

        public void DoComments()
        {
            // Commenting and uncommenting act on the active document only and do nothing without
            // one.
            if (ActivateDocumentForm != null)
            {
                ActivateDocumentForm.Comments();
            }
        }

        public void DoUnComments()
        {
            if (ActivateDocumentForm != null)
            {
                ActivateDocumentForm.UnComments();
            }
        }
        public void DoForward()
        {
            // Forward and backward navigation use DocFormManager's history, whose RollBackList is
            // cleared whenever a project is created, opened or closed here.
            this.DocFormManager.GoForward();
        }
        public void DoBackward()
        {
            this.DocFormManager.GoBackward();
        }

        
        #endregion

        /// <summary>
        /// Delegate types matching a parameterless text getter, a string consumer, and
        /// commandExe_OnFinishedAll_updateUI's bool signature.
        /// </summary>
        private delegate string _GetAllOutputText();
        private delegate void _ShowString(string text);
        private delegate void _commandExe_OnFinishedAll_updateUI(bool en);
    }
}
