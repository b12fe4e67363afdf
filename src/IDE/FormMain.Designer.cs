namespace IDE
{
    public partial class FormMain
    {
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.statusStripMain = new System.Windows.Forms.StatusStrip();
            this.statusLabelNotice = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabelVersion = new System.Windows.Forms.ToolStripStatusLabel();
            this.menuStripMain = new System.Windows.Forms.MenuStrip();
            this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileNew = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileNewFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileNewProject = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileOpenFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileCloseFile = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFileOpenProject = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileCloseProject = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFileSave = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileSaveAll = new System.Windows.Forms.ToolStripMenuItem();
            this.menuFileSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFileProjectSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.menuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditUndo = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditRedo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.menuEditCut = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.menuEditFind = new System.Windows.Forms.ToolStripMenuItem();
            this.menuEditReplace = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.selectionForwardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectionBackwardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuView = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewProjectWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewOutputWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
            this.menuViewToolbar = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewBuildToolbar = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewEditToolbar = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewDebugToolbar = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewStardandToolbar = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewDebugWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewSfrWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewRamWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewWatchWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewEEPROMWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewDisassemblyWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProject = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectNewProject = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectOpenProject = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectCloseProject = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectSaveProject = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectSaveAsProject = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menuProjectAddFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectAddFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menuProjectSetCodeOption = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.menuProjectChangeChip = new System.Windows.Forms.ToolStripMenuItem();
            this.menuBuild = new System.Windows.Forms.ToolStripMenuItem();
            this.menuBuildBuild = new System.Windows.Forms.ToolStripMenuItem();
            this.menuBuildRebuild = new System.Windows.Forms.ToolStripMenuItem();
            this.menuBuildStop = new System.Windows.Forms.ToolStripMenuItem();
            this.menuBuildClean = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDebug = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDebugStartDebug = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDebugExitDebug = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.menuDebugReset = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDebugRun = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDebugStepIn = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDebugStepOut = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDebugStepOver = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDebugPause = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.menuDebugRunToCursor = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.menuDebugToggleBreakpoint = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDebugKillAllBreakpoint = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
            this.readEEPROMToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadEEPROMFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportEEPORMDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.eepromEraseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuOption = new System.Windows.Forms.ToolStripMenuItem();
            this.menuOptionSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTool = new System.Windows.Forms.ToolStripMenuItem();
            this.readDeviceInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.menuWindowNewWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.menuWindowCloseAllWindow = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.menuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.readCodeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.showDebugWindowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.testToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripStardand = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonNew = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonAddFile = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonOpen = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSaveFile = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSaveAll = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonUndo = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRedo = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonCut = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonCopy = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPaste = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripTextBoxFind = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripButtonFoundPrev = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonNext = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonFind = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
            this.toolStripDebug = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonStartDebug = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonStopDebug = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonReset = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRun = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonStepIn = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonStepOut = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonStepOver = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPause = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRunToCursor = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonToggleBreakpoint = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonKillAllBreakpoint = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonDownload = new System.Windows.Forms.ToolStripButton();
            this.toolStripBuild = new System.Windows.Forms.ToolStrip();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripComboBoxProjectCompileVersion = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripButtonBuild = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRebuild = new System.Windows.Forms.ToolStripButton();
            this.toolStripOption = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonCodeOption = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSettings = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonChangeChip = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonOpenWriter = new System.Windows.Forms.ToolStripButton();
            this.toolStripCodeEdit = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonComments = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUncomments = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonNvgForward = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonNvgBackward = new System.Windows.Forms.ToolStripButton();
            this.statusStripMain.SuspendLayout();
            this.menuStripMain.SuspendLayout();
            this.toolStripStardand.SuspendLayout();
            this.toolStripDebug.SuspendLayout();
            this.toolStripBuild.SuspendLayout();
            this.toolStripOption.SuspendLayout();
            this.toolStripCodeEdit.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStripMain
            // 
            resources.ApplyResources(this.statusStripMain, "statusStripMain");
            this.statusStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabelNotice,
            this.statusLabelVersion});
            this.statusStripMain.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.statusStripMain.Name = "statusStripMain";
            // 
            // statusLabelNotice
            // 
            this.statusLabelNotice.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.statusLabelNotice.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            resources.ApplyResources(this.statusLabelNotice, "statusLabelNotice");
            this.statusLabelNotice.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.statusLabelNotice.Name = "statusLabelNotice";
            // 
            // statusLabelVersion
            // 
            this.statusLabelVersion.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.statusLabelVersion.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            resources.ApplyResources(this.statusLabelVersion, "statusLabelVersion");
            this.statusLabelVersion.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.statusLabelVersion.Name = "statusLabelVersion";
            // 
            // menuStripMain
            // 
            this.menuStripMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFile,
            this.menuEdit,
            this.menuView,
            this.menuProject,
            this.menuBuild,
            this.menuDebug,
            this.menuOption,
            this.menuTool,
            this.menuWindow,
            this.menuHelp});
            resources.ApplyResources(this.menuStripMain, "menuStripMain");
            this.menuStripMain.Name = "menuStripMain";
            this.menuStripMain.ItemAdded += new System.Windows.Forms.ToolStripItemEventHandler(this.menuStripMain_ItemAdded);
            // 
            // menuFile
            // 
            this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFileNew,
            this.menuFileOpenFile,
            this.menuFileCloseFile,
            this.toolStripMenuItem2,
            this.menuFileOpenProject,
            this.menuFileCloseProject,
            this.toolStripMenuItem3,
            this.menuFileSave,
            this.menuFileSaveAll,
            this.menuFileSaveAs,
            this.toolStripSeparator10,
            this.menuFileProjectSettings,
            this.toolStripSeparator7,
            this.menuFileExit});
            this.menuFile.Name = "menuFile";
            resources.ApplyResources(this.menuFile, "menuFile");
            // 
            // menuFileNew
            // 
            this.menuFileNew.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuFileNewFile,
            this.menuFileNewProject});
            resources.ApplyResources(this.menuFileNew, "menuFileNew");
            this.menuFileNew.Name = "menuFileNew";
            // 
            // menuFileNewFile
            // 
            resources.ApplyResources(this.menuFileNewFile, "menuFileNewFile");
            this.menuFileNewFile.Name = "menuFileNewFile";
            this.menuFileNewFile.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // menuFileNewProject
            // 
            this.menuFileNewProject.Image = global::IDE.Properties.Resources.menu_project;
            this.menuFileNewProject.Name = "menuFileNewProject";
            resources.ApplyResources(this.menuFileNewProject, "menuFileNewProject");
            this.menuFileNewProject.Click += new System.EventHandler(this.newProjectToolStripMenuItem_Click);
            // 
            // menuFileOpenFile
            // 
            resources.ApplyResources(this.menuFileOpenFile, "menuFileOpenFile");
            this.menuFileOpenFile.Name = "menuFileOpenFile";
            this.menuFileOpenFile.Click += new System.EventHandler(this.menuFileOpenFile_Click);
            // 
            // menuFileCloseFile
            // 
            this.menuFileCloseFile.Name = "menuFileCloseFile";
            resources.ApplyResources(this.menuFileCloseFile, "menuFileCloseFile");
            this.menuFileCloseFile.Click += new System.EventHandler(this.menuFileCloseFile_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            // 
            // menuFileOpenProject
            // 
            this.menuFileOpenProject.Name = "menuFileOpenProject";
            resources.ApplyResources(this.menuFileOpenProject, "menuFileOpenProject");
            this.menuFileOpenProject.Click += new System.EventHandler(this.openProjectToolStripMenuItem_Click);
            // 
            // menuFileCloseProject
            // 
            this.menuFileCloseProject.Name = "menuFileCloseProject";
            resources.ApplyResources(this.menuFileCloseProject, "menuFileCloseProject");
            this.menuFileCloseProject.Click += new System.EventHandler(this.menuFileCloseProject_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
            // 
            // menuFileSave
            // 
            resources.ApplyResources(this.menuFileSave, "menuFileSave");
            this.menuFileSave.Name = "menuFileSave";
            this.menuFileSave.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // menuFileSaveAll
            // 
            this.menuFileSaveAll.Image = global::IDE.Properties.Resources.SaveAll;
            resources.ApplyResources(this.menuFileSaveAll, "menuFileSaveAll");
            this.menuFileSaveAll.Name = "menuFileSaveAll";
            this.menuFileSaveAll.Click += new System.EventHandler(this.saveProjectToolStripMenuItem_Click);
            // 
            // menuFileSaveAs
            // 
            resources.ApplyResources(this.menuFileSaveAs, "menuFileSaveAs");
            this.menuFileSaveAs.Name = "menuFileSaveAs";
            this.menuFileSaveAs.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // menuFileProjectSettings
            // 
            this.menuFileProjectSettings.Name = "menuFileProjectSettings";
            resources.ApplyResources(this.menuFileProjectSettings, "menuFileProjectSettings");
            this.menuFileProjectSettings.Click += new System.EventHandler(this.projectSettingsToolStripMenuItem_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // menuFileExit
            // 
            this.menuFileExit.Name = "menuFileExit";
            resources.ApplyResources(this.menuFileExit, "menuFileExit");
            this.menuFileExit.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // menuEdit
            // 
            this.menuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuEditUndo,
            this.menuEditRedo,
            this.toolStripSeparator8,
            this.menuEditCut,
            this.menuEditCopy,
            this.menuEditPaste,
            this.menuEditDelete,
            this.menuEditSelectAll,
            this.toolStripSeparator9,
            this.menuEditFind,
            this.menuEditReplace,
            this.toolStripSeparator6,
            this.selectionForwardToolStripMenuItem,
            this.selectionBackwardToolStripMenuItem});
            this.menuEdit.Name = "menuEdit";
            resources.ApplyResources(this.menuEdit, "menuEdit");
            // 
            // menuEditUndo
            // 
            resources.ApplyResources(this.menuEditUndo, "menuEditUndo");
            this.menuEditUndo.Name = "menuEditUndo";
            this.menuEditUndo.Click += new System.EventHandler(this.undoToolStripMenuItem_Click);
            // 
            // menuEditRedo
            // 
            resources.ApplyResources(this.menuEditRedo, "menuEditRedo");
            this.menuEditRedo.Name = "menuEditRedo";
            this.menuEditRedo.Click += new System.EventHandler(this.redoToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // menuEditCut
            // 
            resources.ApplyResources(this.menuEditCut, "menuEditCut");
            this.menuEditCut.Name = "menuEditCut";
            this.menuEditCut.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // menuEditCopy
            // 
            resources.ApplyResources(this.menuEditCopy, "menuEditCopy");
            this.menuEditCopy.Name = "menuEditCopy";
            this.menuEditCopy.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // menuEditPaste
            // 
            resources.ApplyResources(this.menuEditPaste, "menuEditPaste");
            this.menuEditPaste.Name = "menuEditPaste";
            this.menuEditPaste.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // menuEditDelete
            // 
            resources.ApplyResources(this.menuEditDelete, "menuEditDelete");
            this.menuEditDelete.Name = "menuEditDelete";
            this.menuEditDelete.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // menuEditSelectAll
            // 
            this.menuEditSelectAll.Name = "menuEditSelectAll";
            resources.ApplyResources(this.menuEditSelectAll, "menuEditSelectAll");
            this.menuEditSelectAll.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // menuEditFind
            // 
            resources.ApplyResources(this.menuEditFind, "menuEditFind");
            this.menuEditFind.Name = "menuEditFind";
            this.menuEditFind.Click += new System.EventHandler(this.findToolStripMenuItem_Click);
            // 
            // menuEditReplace
            // 
            this.menuEditReplace.Name = "menuEditReplace";
            resources.ApplyResources(this.menuEditReplace, "menuEditReplace");
            this.menuEditReplace.Click += new System.EventHandler(this.replaceToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // selectionForwardToolStripMenuItem
            // 
            this.selectionForwardToolStripMenuItem.Name = "selectionForwardToolStripMenuItem";
            resources.ApplyResources(this.selectionForwardToolStripMenuItem, "selectionForwardToolStripMenuItem");
            this.selectionForwardToolStripMenuItem.Click += new System.EventHandler(this.selectionForwardToolStripMenuItem_Click);
            // 
            // selectionBackwardToolStripMenuItem
            // 
            this.selectionBackwardToolStripMenuItem.Name = "selectionBackwardToolStripMenuItem";
            resources.ApplyResources(this.selectionBackwardToolStripMenuItem, "selectionBackwardToolStripMenuItem");
            this.selectionBackwardToolStripMenuItem.Click += new System.EventHandler(this.selectionBackwardToolStripMenuItem_Click);
            // 
            // menuView
            // 
            this.menuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuViewProjectWindow,
            this.menuViewOutputWindow,
            this.toolStripSeparator16,
            this.menuViewToolbar,
            this.menuViewDebugWindow});
            this.menuView.Name = "menuView";
            resources.ApplyResources(this.menuView, "menuView");
            // 
            // menuViewProjectWindow
            // 
            this.menuViewProjectWindow.Name = "menuViewProjectWindow";
            resources.ApplyResources(this.menuViewProjectWindow, "menuViewProjectWindow");
            this.menuViewProjectWindow.Click += new System.EventHandler(this.projectToolStripMenuItem_Click);
            // 
            // menuViewOutputWindow
            // 
            this.menuViewOutputWindow.Name = "menuViewOutputWindow";
            resources.ApplyResources(this.menuViewOutputWindow, "menuViewOutputWindow");
            this.menuViewOutputWindow.Click += new System.EventHandler(this.outputWindowToolStripMenuItem_Click);
            // 
            // toolStripSeparator16
            // 
            this.toolStripSeparator16.Name = "toolStripSeparator16";
            resources.ApplyResources(this.toolStripSeparator16, "toolStripSeparator16");
            // 
            // menuViewToolbar
            // 
            this.menuViewToolbar.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuViewBuildToolbar,
            this.menuViewEditToolbar,
            this.menuViewDebugToolbar,
            this.menuViewStardandToolbar});
            this.menuViewToolbar.Name = "menuViewToolbar";
            resources.ApplyResources(this.menuViewToolbar, "menuViewToolbar");
            // 
            // menuViewBuildToolbar
            // 
            this.menuViewBuildToolbar.Name = "menuViewBuildToolbar";
            resources.ApplyResources(this.menuViewBuildToolbar, "menuViewBuildToolbar");
            this.menuViewBuildToolbar.Click += new System.EventHandler(this.menuViewBuildToolbar_Click);
            // 
            // menuViewEditToolbar
            // 
            this.menuViewEditToolbar.Name = "menuViewEditToolbar";
            resources.ApplyResources(this.menuViewEditToolbar, "menuViewEditToolbar");
            this.menuViewEditToolbar.Click += new System.EventHandler(this.menuViewEditToolbar_Click);
            // 
            // menuViewDebugToolbar
            // 
            this.menuViewDebugToolbar.Name = "menuViewDebugToolbar";
            resources.ApplyResources(this.menuViewDebugToolbar, "menuViewDebugToolbar");
            this.menuViewDebugToolbar.Click += new System.EventHandler(this.menuViewDebugToolbar_Click);
            // 
            // menuViewStardandToolbar
            // 
            this.menuViewStardandToolbar.Name = "menuViewStardandToolbar";
            resources.ApplyResources(this.menuViewStardandToolbar, "menuViewStardandToolbar");
            this.menuViewStardandToolbar.Click += new System.EventHandler(this.menuViewStardandToolbar_Click);
            // 
            // menuViewDebugWindow
            // 
            this.menuViewDebugWindow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuViewSfrWindow,
            this.menuViewRamWindow,
            this.menuViewWatchWindow,
            this.menuViewEEPROMWindow,
            this.menuViewDisassemblyWindow});
            this.menuViewDebugWindow.Name = "menuViewDebugWindow";
            resources.ApplyResources(this.menuViewDebugWindow, "menuViewDebugWindow");
            // 
            // menuViewSfrWindow
            // 
            this.menuViewSfrWindow.Name = "menuViewSfrWindow";
            resources.ApplyResources(this.menuViewSfrWindow, "menuViewSfrWindow");
            this.menuViewSfrWindow.Click += new System.EventHandler(this.sFRWindowToolStripMenuItem_Click);
            // 
            // menuViewRamWindow
            // 
            this.menuViewRamWindow.Name = "menuViewRamWindow";
            resources.ApplyResources(this.menuViewRamWindow, "menuViewRamWindow");
            this.menuViewRamWindow.Click += new System.EventHandler(this.menuViewRamWindow_Click);
            // 
            // menuViewWatchWindow
            // 
            this.menuViewWatchWindow.Name = "menuViewWatchWindow";
            resources.ApplyResources(this.menuViewWatchWindow, "menuViewWatchWindow");
            this.menuViewWatchWindow.Click += new System.EventHandler(this.menuViewWatchWindow_Click);
            // 
            // menuViewEEPROMWindow
            // 
            this.menuViewEEPROMWindow.Name = "menuViewEEPROMWindow";
            resources.ApplyResources(this.menuViewEEPROMWindow, "menuViewEEPROMWindow");
            this.menuViewEEPROMWindow.Click += new System.EventHandler(this.menuViewEEPROMWindow_Click);
            // 
            // menuViewDisassemblyWindow
            // 
            this.menuViewDisassemblyWindow.Name = "menuViewDisassemblyWindow";
            resources.ApplyResources(this.menuViewDisassemblyWindow, "menuViewDisassemblyWindow");
            this.menuViewDisassemblyWindow.Click += new System.EventHandler(this.menuViewDisassemblyWindow_Click);
            // 
            // menuProject
            // 
            this.menuProject.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuProjectNewProject,
            this.menuProjectOpenProject,
            this.menuProjectCloseProject,
            this.menuProjectSaveProject,
            this.menuProjectSaveAsProject,
            this.toolStripSeparator2,
            this.menuProjectAddFile,
            this.menuProjectAddFolder,
            this.toolStripSeparator1,
            this.menuProjectSetCodeOption,
            this.menuProjectSettings,
            this.menuProjectChangeChip});
            this.menuProject.Name = "menuProject";
            resources.ApplyResources(this.menuProject, "menuProject");
            // 
            // menuProjectNewProject
            // 
            this.menuProjectNewProject.Name = "menuProjectNewProject";
            resources.ApplyResources(this.menuProjectNewProject, "menuProjectNewProject");
            this.menuProjectNewProject.Click += new System.EventHandler(this.menuProjectNewProject_Click);
            // 
            // menuProjectOpenProject
            // 
            this.menuProjectOpenProject.Image = global::IDE.Properties.Resources.Action_Open;
            this.menuProjectOpenProject.Name = "menuProjectOpenProject";
            resources.ApplyResources(this.menuProjectOpenProject, "menuProjectOpenProject");
            this.menuProjectOpenProject.Click += new System.EventHandler(this.menuProjectOpenProject_Click);
            // 
            // menuProjectCloseProject
            // 
            this.menuProjectCloseProject.Name = "menuProjectCloseProject";
            resources.ApplyResources(this.menuProjectCloseProject, "menuProjectCloseProject");
            this.menuProjectCloseProject.Click += new System.EventHandler(this.menuProjectCloseProject_Click);
            // 
            // menuProjectSaveProject
            // 
            this.menuProjectSaveProject.Image = global::IDE.Properties.Resources.Action_Save_12x12;
            this.menuProjectSaveProject.Name = "menuProjectSaveProject";
            resources.ApplyResources(this.menuProjectSaveProject, "menuProjectSaveProject");
            this.menuProjectSaveProject.Click += new System.EventHandler(this.menuProjectSaveProject_Click);
            // 
            // menuProjectSaveAsProject
            // 
            this.menuProjectSaveAsProject.Name = "menuProjectSaveAsProject";
            resources.ApplyResources(this.menuProjectSaveAsProject, "menuProjectSaveAsProject");
            this.menuProjectSaveAsProject.Click += new System.EventHandler(this.menuProjectSaveAsProject_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // menuProjectAddFile
            // 
            this.menuProjectAddFile.Image = global::IDE.Properties.Resources._077_AddFile_16x16_72;
            this.menuProjectAddFile.Name = "menuProjectAddFile";
            resources.ApplyResources(this.menuProjectAddFile, "menuProjectAddFile");
            this.menuProjectAddFile.Click += new System.EventHandler(this.menuProjectAddFile_Click);
            // 
            // menuProjectAddFolder
            // 
            this.menuProjectAddFolder.Name = "menuProjectAddFolder";
            resources.ApplyResources(this.menuProjectAddFolder, "menuProjectAddFolder");
            this.menuProjectAddFolder.Click += new System.EventHandler(this.menuProjectAddFolder_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // menuProjectSetCodeOption
            // 
            this.menuProjectSetCodeOption.Image = global::IDE.Properties.Resources.code;
            this.menuProjectSetCodeOption.Name = "menuProjectSetCodeOption";
            resources.ApplyResources(this.menuProjectSetCodeOption, "menuProjectSetCodeOption");
            this.menuProjectSetCodeOption.Click += new System.EventHandler(this.menuProjectSetCodeOption_Click);
            // 
            // menuProjectSettings
            // 
            this.menuProjectSettings.Image = global::IDE.Properties.Resources.settings;
            this.menuProjectSettings.Name = "menuProjectSettings";
            resources.ApplyResources(this.menuProjectSettings, "menuProjectSettings");
            this.menuProjectSettings.Click += new System.EventHandler(this.menuProjectSettings_Click);
            // 
            // menuProjectChangeChip
            // 
            this.menuProjectChangeChip.Image = global::IDE.Properties.Resources.change_chip;
            this.menuProjectChangeChip.Name = "menuProjectChangeChip";
            resources.ApplyResources(this.menuProjectChangeChip, "menuProjectChangeChip");
            this.menuProjectChangeChip.Click += new System.EventHandler(this.menuProjectChangeChip_Click);
            // 
            // menuBuild
            // 
            this.menuBuild.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuBuildBuild,
            this.menuBuildRebuild,
            this.menuBuildStop,
            this.menuBuildClean});
            this.menuBuild.Name = "menuBuild";
            resources.ApplyResources(this.menuBuild, "menuBuild");
            // 
            // menuBuildBuild
            // 
            resources.ApplyResources(this.menuBuildBuild, "menuBuildBuild");
            this.menuBuildBuild.Name = "menuBuildBuild";
            this.menuBuildBuild.Click += new System.EventHandler(this.compileToolStripMenuItem_Click);
            // 
            // menuBuildRebuild
            // 
            resources.ApplyResources(this.menuBuildRebuild, "menuBuildRebuild");
            this.menuBuildRebuild.Name = "menuBuildRebuild";
            this.menuBuildRebuild.Click += new System.EventHandler(this.compileToolStripMenuItem_Click);
            // 
            // menuBuildStop
            // 
            resources.ApplyResources(this.menuBuildStop, "menuBuildStop");
            this.menuBuildStop.Name = "menuBuildStop";
            // 
            // menuBuildClean
            // 
            resources.ApplyResources(this.menuBuildClean, "menuBuildClean");
            this.menuBuildClean.Name = "menuBuildClean";
            // 
            // menuDebug
            // 
            this.menuDebug.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuDebugStartDebug,
            this.menuDebugExitDebug,
            this.toolStripSeparator3,
            this.menuDebugReset,
            this.menuDebugRun,
            this.menuDebugStepIn,
            this.menuDebugStepOut,
            this.menuDebugStepOver,
            this.menuDebugPause,
            this.toolStripSeparator4,
            this.menuDebugRunToCursor,
            this.toolStripSeparator5,
            this.menuDebugToggleBreakpoint,
            this.menuDebugKillAllBreakpoint,
            this.toolStripSeparator18,
            this.readEEPROMToolStripMenuItem,
            this.loadEEPROMFileToolStripMenuItem,
            this.exportEEPORMDataToolStripMenuItem,
            this.eepromEraseToolStripMenuItem});
            this.menuDebug.Name = "menuDebug";
            resources.ApplyResources(this.menuDebug, "menuDebug");
            // 
            // menuDebugStartDebug
            // 
            resources.ApplyResources(this.menuDebugStartDebug, "menuDebugStartDebug");
            this.menuDebugStartDebug.Name = "menuDebugStartDebug";
            this.menuDebugStartDebug.Click += new System.EventHandler(this.startDebugToolStripMenuItem_Click);
            // 
            // menuDebugExitDebug
            // 
            resources.ApplyResources(this.menuDebugExitDebug, "menuDebugExitDebug");
            this.menuDebugExitDebug.Name = "menuDebugExitDebug";
            this.menuDebugExitDebug.Click += new System.EventHandler(this.exitDebugToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // menuDebugReset
            // 
            resources.ApplyResources(this.menuDebugReset, "menuDebugReset");
            this.menuDebugReset.Name = "menuDebugReset";
            this.menuDebugReset.Click += new System.EventHandler(this.resetToolStripMenuItem_Click);
            // 
            // menuDebugRun
            // 
            resources.ApplyResources(this.menuDebugRun, "menuDebugRun");
            this.menuDebugRun.Name = "menuDebugRun";
            this.menuDebugRun.Click += new System.EventHandler(this.runToolStripMenuItem_Click);
            // 
            // menuDebugStepIn
            // 
            resources.ApplyResources(this.menuDebugStepIn, "menuDebugStepIn");
            this.menuDebugStepIn.Name = "menuDebugStepIn";
            this.menuDebugStepIn.Click += new System.EventHandler(this.stepInToolStripMenuItem_Click);
            // 
            // menuDebugStepOut
            // 
            resources.ApplyResources(this.menuDebugStepOut, "menuDebugStepOut");
            this.menuDebugStepOut.Name = "menuDebugStepOut";
            this.menuDebugStepOut.Click += new System.EventHandler(this.stepOutToolStripMenuItem_Click);
            // 
            // menuDebugStepOver
            // 
            resources.ApplyResources(this.menuDebugStepOver, "menuDebugStepOver");
            this.menuDebugStepOver.Name = "menuDebugStepOver";
            this.menuDebugStepOver.Click += new System.EventHandler(this.stepOverToolStripMenuItem_Click);
            // 
            // menuDebugPause
            // 
            this.menuDebugPause.Image = global::IDE.Properties.Resources.Stop_16px_1097637_easyicon_net;
            resources.ApplyResources(this.menuDebugPause, "menuDebugPause");
            this.menuDebugPause.Name = "menuDebugPause";
            this.menuDebugPause.Click += new System.EventHandler(this.pauseToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // menuDebugRunToCursor
            // 
            resources.ApplyResources(this.menuDebugRunToCursor, "menuDebugRunToCursor");
            this.menuDebugRunToCursor.Name = "menuDebugRunToCursor";
            this.menuDebugRunToCursor.Click += new System.EventHandler(this.runToCursorToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // menuDebugToggleBreakpoint
            // 
            resources.ApplyResources(this.menuDebugToggleBreakpoint, "menuDebugToggleBreakpoint");
            this.menuDebugToggleBreakpoint.Name = "menuDebugToggleBreakpoint";
            this.menuDebugToggleBreakpoint.Click += new System.EventHandler(this.toggleBreakpointToolStripMenuItem_Click);
            // 
            // menuDebugKillAllBreakpoint
            // 
            resources.ApplyResources(this.menuDebugKillAllBreakpoint, "menuDebugKillAllBreakpoint");
            this.menuDebugKillAllBreakpoint.Name = "menuDebugKillAllBreakpoint";
            this.menuDebugKillAllBreakpoint.Click += new System.EventHandler(this.clearAllBreakpointToolStripMenuItem_Click);
            // 
            // toolStripSeparator18
            // 
            this.toolStripSeparator18.Name = "toolStripSeparator18";
            resources.ApplyResources(this.toolStripSeparator18, "toolStripSeparator18");
            // 
            // readEEPROMToolStripMenuItem
            // 
            this.readEEPROMToolStripMenuItem.Name = "readEEPROMToolStripMenuItem";
            resources.ApplyResources(this.readEEPROMToolStripMenuItem, "readEEPROMToolStripMenuItem");
            this.readEEPROMToolStripMenuItem.Click += new System.EventHandler(this.readEEPROMToolStripMenuItem_Click);
            // 
            // loadEEPROMFileToolStripMenuItem
            // 
            this.loadEEPROMFileToolStripMenuItem.Name = "loadEEPROMFileToolStripMenuItem";
            resources.ApplyResources(this.loadEEPROMFileToolStripMenuItem, "loadEEPROMFileToolStripMenuItem");
            this.loadEEPROMFileToolStripMenuItem.Click += new System.EventHandler(this.loadEEPROMFileToolStripMenuItem_Click);
            // 
            // exportEEPORMDataToolStripMenuItem
            // 
            this.exportEEPORMDataToolStripMenuItem.Name = "exportEEPORMDataToolStripMenuItem";
            resources.ApplyResources(this.exportEEPORMDataToolStripMenuItem, "exportEEPORMDataToolStripMenuItem");
            this.exportEEPORMDataToolStripMenuItem.Click += new System.EventHandler(this.exportEEPORMDataToolStripMenuItem_Click);
            // 
            // eepromEraseToolStripMenuItem
            // 
            this.eepromEraseToolStripMenuItem.Name = "eepromEraseToolStripMenuItem";
            resources.ApplyResources(this.eepromEraseToolStripMenuItem, "eepromEraseToolStripMenuItem");
            this.eepromEraseToolStripMenuItem.Click += new System.EventHandler(this.eepromEraseToolStripMenuItem_Click);
            // 
            // menuOption
            // 
            this.menuOption.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuOptionSettings});
            this.menuOption.Name = "menuOption";
            resources.ApplyResources(this.menuOption, "menuOption");
            // 
            // menuOptionSettings
            // 
            this.menuOptionSettings.Name = "menuOptionSettings";
            resources.ApplyResources(this.menuOptionSettings, "menuOptionSettings");
            this.menuOptionSettings.Click += new System.EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // menuTool
            // 
            this.menuTool.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.readDeviceInfoToolStripMenuItem});
            this.menuTool.Name = "menuTool";
            resources.ApplyResources(this.menuTool, "menuTool");
            // 
            // readDeviceInfoToolStripMenuItem
            // 
            this.readDeviceInfoToolStripMenuItem.Name = "readDeviceInfoToolStripMenuItem";
            resources.ApplyResources(this.readDeviceInfoToolStripMenuItem, "readDeviceInfoToolStripMenuItem");
            this.readDeviceInfoToolStripMenuItem.Click += new System.EventHandler(this.readDeviceInfoToolStripMenuItem_Click);
            // 
            // menuWindow
            // 
            this.menuWindow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuWindowNewWindow,
            this.menuWindowCloseAllWindow});
            this.menuWindow.Name = "menuWindow";
            resources.ApplyResources(this.menuWindow, "menuWindow");
            // 
            // menuWindowNewWindow
            // 
            this.menuWindowNewWindow.Name = "menuWindowNewWindow";
            resources.ApplyResources(this.menuWindowNewWindow, "menuWindowNewWindow");
            this.menuWindowNewWindow.Click += new System.EventHandler(this.menuWindowNewWindow_Click);
            // 
            // menuWindowCloseAllWindow
            // 
            this.menuWindowCloseAllWindow.Name = "menuWindowCloseAllWindow";
            resources.ApplyResources(this.menuWindowCloseAllWindow, "menuWindowCloseAllWindow");
            this.menuWindowCloseAllWindow.Click += new System.EventHandler(this.menuWindowCloseAllWindow_Click);
            // 
            // menuHelp
            // 
            this.menuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuHelpAbout,
            this.MenuItemUpdate,
            this.readCodeMenuItem,
            this.showDebugWindowToolStripMenuItem,
            this.testToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuHelp.Name = "menuHelp";
            resources.ApplyResources(this.menuHelp, "menuHelp");
            // 
            // menuHelpAbout
            // 
            this.menuHelpAbout.Name = "menuHelpAbout";
            resources.ApplyResources(this.menuHelpAbout, "menuHelpAbout");
            this.menuHelpAbout.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // MenuItemUpdate
            // 
            this.MenuItemUpdate.Name = "MenuItemUpdate";
            resources.ApplyResources(this.MenuItemUpdate, "MenuItemUpdate");
            this.MenuItemUpdate.Click += new System.EventHandler(this.MenuItemUpdate_Click);
            // 
            // readCodeMenuItem
            // 
            this.readCodeMenuItem.Name = "readCodeMenuItem";
            resources.ApplyResources(this.readCodeMenuItem, "readCodeMenuItem");
            this.readCodeMenuItem.Click += new System.EventHandler(this.readCodeMenuItem_Click);
            // 
            // showDebugWindowToolStripMenuItem
            // 
            this.showDebugWindowToolStripMenuItem.Name = "showDebugWindowToolStripMenuItem";
            resources.ApplyResources(this.showDebugWindowToolStripMenuItem, "showDebugWindowToolStripMenuItem");
            this.showDebugWindowToolStripMenuItem.Click += new System.EventHandler(this.showDebugWindowToolStripMenuItem_Click);
            // 
            // testToolStripMenuItem
            // 
            this.testToolStripMenuItem.Name = "testToolStripMenuItem";
            resources.ApplyResources(this.testToolStripMenuItem, "testToolStripMenuItem");
            this.testToolStripMenuItem.Click += new System.EventHandler(this.testToolStripMenuItem_Click_1);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            this.helpToolStripMenuItem.Click += new System.EventHandler(this.helpToolStripMenuItem_Click_1);
            // 
            // toolStripStardand
            // 
            resources.ApplyResources(this.toolStripStardand, "toolStripStardand");
            this.toolStripStardand.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripStardand.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonNew,
            this.toolStripButtonAddFile,
            this.toolStripButtonOpen,
            this.toolStripButtonSaveFile,
            this.toolStripButtonSaveAll,
            this.toolStripSeparator11,
            this.toolStripButtonUndo,
            this.toolStripButtonRedo,
            this.toolStripSeparator12,
            this.toolStripButtonCut,
            this.toolStripButtonCopy,
            this.toolStripButtonPaste,
            this.toolStripButtonDelete,
            this.toolStripSeparator15,
            this.toolStripLabel1,
            this.toolStripTextBoxFind,
            this.toolStripButtonFoundPrev,
            this.toolStripButtonNext,
            this.toolStripButtonFind,
            this.toolStripSeparator14,
            this.toolStripButtonHelp});
            this.toolStripStardand.Name = "toolStripStardand";
            // 
            // toolStripButtonNew
            // 
            resources.ApplyResources(this.toolStripButtonNew, "toolStripButtonNew");
            this.toolStripButtonNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNew.Name = "toolStripButtonNew";
            this.toolStripButtonNew.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // toolStripButtonAddFile
            // 
            resources.ApplyResources(this.toolStripButtonAddFile, "toolStripButtonAddFile");
            this.toolStripButtonAddFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAddFile.Name = "toolStripButtonAddFile";
            this.toolStripButtonAddFile.Click += new System.EventHandler(this.addToProjectToolStripMenuItem_Click);
            // 
            // toolStripButtonOpen
            // 
            resources.ApplyResources(this.toolStripButtonOpen, "toolStripButtonOpen");
            this.toolStripButtonOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonOpen.Name = "toolStripButtonOpen";
            this.toolStripButtonOpen.Click += new System.EventHandler(this.openProjectToolStripMenuItem_Click);
            // 
            // toolStripButtonSaveFile
            // 
            resources.ApplyResources(this.toolStripButtonSaveFile, "toolStripButtonSaveFile");
            this.toolStripButtonSaveFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSaveFile.Name = "toolStripButtonSaveFile";
            this.toolStripButtonSaveFile.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // toolStripButtonSaveAll
            // 
            this.toolStripButtonSaveAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSaveAll.Image = global::IDE.Properties.Resources.SaveAll;
            resources.ApplyResources(this.toolStripButtonSaveAll, "toolStripButtonSaveAll");
            this.toolStripButtonSaveAll.Name = "toolStripButtonSaveAll";
            this.toolStripButtonSaveAll.Click += new System.EventHandler(this.saveProjectToolStripMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
            // 
            // toolStripButtonUndo
            // 
            resources.ApplyResources(this.toolStripButtonUndo, "toolStripButtonUndo");
            this.toolStripButtonUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonUndo.Name = "toolStripButtonUndo";
            this.toolStripButtonUndo.Click += new System.EventHandler(this.undoToolStripMenuItem_Click);
            // 
            // toolStripButtonRedo
            // 
            resources.ApplyResources(this.toolStripButtonRedo, "toolStripButtonRedo");
            this.toolStripButtonRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRedo.Name = "toolStripButtonRedo";
            this.toolStripButtonRedo.Click += new System.EventHandler(this.redoToolStripMenuItem_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
            // 
            // toolStripButtonCut
            // 
            resources.ApplyResources(this.toolStripButtonCut, "toolStripButtonCut");
            this.toolStripButtonCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCut.Name = "toolStripButtonCut";
            this.toolStripButtonCut.Click += new System.EventHandler(this.cutToolStripMenuItem_Click);
            // 
            // toolStripButtonCopy
            // 
            resources.ApplyResources(this.toolStripButtonCopy, "toolStripButtonCopy");
            this.toolStripButtonCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCopy.Name = "toolStripButtonCopy";
            this.toolStripButtonCopy.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // toolStripButtonPaste
            // 
            resources.ApplyResources(this.toolStripButtonPaste, "toolStripButtonPaste");
            this.toolStripButtonPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPaste.Name = "toolStripButtonPaste";
            this.toolStripButtonPaste.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // toolStripButtonDelete
            // 
            resources.ApplyResources(this.toolStripButtonDelete, "toolStripButtonDelete");
            this.toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            resources.ApplyResources(this.toolStripSeparator15, "toolStripSeparator15");
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            // 
            // toolStripTextBoxFind
            // 
            this.toolStripTextBoxFind.Name = "toolStripTextBoxFind";
            resources.ApplyResources(this.toolStripTextBoxFind, "toolStripTextBoxFind");
            this.toolStripTextBoxFind.TextBox.MinimumSize = this.toolStripTextBoxFind.Size;     //Mono按文本框的首选宽度排列工具条，保持资源里的宽度
            // 
            // toolStripButtonFoundPrev
            // 
            resources.ApplyResources(this.toolStripButtonFoundPrev, "toolStripButtonFoundPrev");
            this.toolStripButtonFoundPrev.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFoundPrev.Name = "toolStripButtonFoundPrev";
            this.toolStripButtonFoundPrev.Click += new System.EventHandler(this.toolStripButtonFoundPrev_Click);
            // 
            // toolStripButtonNext
            // 
            resources.ApplyResources(this.toolStripButtonNext, "toolStripButtonNext");
            this.toolStripButtonNext.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNext.Name = "toolStripButtonNext";
            this.toolStripButtonNext.Click += new System.EventHandler(this.toolStripButtonNext_Click);
            // 
            // toolStripButtonFind
            // 
            resources.ApplyResources(this.toolStripButtonFind, "toolStripButtonFind");
            this.toolStripButtonFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonFind.Name = "toolStripButtonFind";
            this.toolStripButtonFind.Click += new System.EventHandler(this.toolStripButtonFind_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            resources.ApplyResources(this.toolStripSeparator14, "toolStripSeparator14");
            // 
            // toolStripButtonHelp
            // 
            resources.ApplyResources(this.toolStripButtonHelp, "toolStripButtonHelp");
            this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonHelp.Name = "toolStripButtonHelp";
            this.toolStripButtonHelp.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // toolStripDebug
            // 
            resources.ApplyResources(this.toolStripDebug, "toolStripDebug");
            this.toolStripDebug.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripDebug.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonStartDebug,
            this.toolStripButtonStopDebug,
            this.toolStripButtonReset,
            this.toolStripButtonRun,
            this.toolStripButtonStepIn,
            this.toolStripButtonStepOut,
            this.toolStripButtonStepOver,
            this.toolStripButtonPause,
            this.toolStripButtonRunToCursor,
            this.toolStripButtonToggleBreakpoint,
            this.toolStripButtonKillAllBreakpoint,
            this.toolStripSeparator13,
            this.toolStripButtonDownload});
            this.toolStripDebug.Name = "toolStripDebug";
            // 
            // toolStripButtonStartDebug
            // 
            resources.ApplyResources(this.toolStripButtonStartDebug, "toolStripButtonStartDebug");
            this.toolStripButtonStartDebug.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonStartDebug.Name = "toolStripButtonStartDebug";
            this.toolStripButtonStartDebug.Click += new System.EventHandler(this.startDebugToolStripMenuItem_Click);
            // 
            // toolStripButtonStopDebug
            // 
            resources.ApplyResources(this.toolStripButtonStopDebug, "toolStripButtonStopDebug");
            this.toolStripButtonStopDebug.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonStopDebug.Name = "toolStripButtonStopDebug";
            this.toolStripButtonStopDebug.Click += new System.EventHandler(this.exitDebugToolStripMenuItem_Click);
            // 
            // toolStripButtonReset
            // 
            resources.ApplyResources(this.toolStripButtonReset, "toolStripButtonReset");
            this.toolStripButtonReset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonReset.Name = "toolStripButtonReset";
            this.toolStripButtonReset.Click += new System.EventHandler(this.resetToolStripMenuItem_Click);
            // 
            // toolStripButtonRun
            // 
            resources.ApplyResources(this.toolStripButtonRun, "toolStripButtonRun");
            this.toolStripButtonRun.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRun.Name = "toolStripButtonRun";
            this.toolStripButtonRun.Click += new System.EventHandler(this.runToolStripMenuItem_Click);
            // 
            // toolStripButtonStepIn
            // 
            resources.ApplyResources(this.toolStripButtonStepIn, "toolStripButtonStepIn");
            this.toolStripButtonStepIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonStepIn.Name = "toolStripButtonStepIn";
            this.toolStripButtonStepIn.Click += new System.EventHandler(this.stepInToolStripMenuItem_Click);
            // 
            // toolStripButtonStepOut
            // 
            resources.ApplyResources(this.toolStripButtonStepOut, "toolStripButtonStepOut");
            this.toolStripButtonStepOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonStepOut.Name = "toolStripButtonStepOut";
            this.toolStripButtonStepOut.Click += new System.EventHandler(this.stepOutToolStripMenuItem_Click);
            // 
            // toolStripButtonStepOver
            // 
            resources.ApplyResources(this.toolStripButtonStepOver, "toolStripButtonStepOver");
            this.toolStripButtonStepOver.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonStepOver.Name = "toolStripButtonStepOver";
            this.toolStripButtonStepOver.Click += new System.EventHandler(this.stepOverToolStripMenuItem_Click);
            // 
            // toolStripButtonPause
            // 
            this.toolStripButtonPause.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonPause.Image = global::IDE.Properties.Resources.Stop_16px_1097637_easyicon_net;
            resources.ApplyResources(this.toolStripButtonPause, "toolStripButtonPause");
            this.toolStripButtonPause.Name = "toolStripButtonPause";
            this.toolStripButtonPause.Click += new System.EventHandler(this.pauseToolStripMenuItem_Click);
            // 
            // toolStripButtonRunToCursor
            // 
            resources.ApplyResources(this.toolStripButtonRunToCursor, "toolStripButtonRunToCursor");
            this.toolStripButtonRunToCursor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRunToCursor.Name = "toolStripButtonRunToCursor";
            this.toolStripButtonRunToCursor.Click += new System.EventHandler(this.runToCursorToolStripMenuItem_Click);
            // 
            // toolStripButtonToggleBreakpoint
            // 
            resources.ApplyResources(this.toolStripButtonToggleBreakpoint, "toolStripButtonToggleBreakpoint");
            this.toolStripButtonToggleBreakpoint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonToggleBreakpoint.Name = "toolStripButtonToggleBreakpoint";
            this.toolStripButtonToggleBreakpoint.Click += new System.EventHandler(this.toggleBreakpointToolStripMenuItem_Click);
            // 
            // toolStripButtonKillAllBreakpoint
            // 
            resources.ApplyResources(this.toolStripButtonKillAllBreakpoint, "toolStripButtonKillAllBreakpoint");
            this.toolStripButtonKillAllBreakpoint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonKillAllBreakpoint.Name = "toolStripButtonKillAllBreakpoint";
            this.toolStripButtonKillAllBreakpoint.Click += new System.EventHandler(this.clearAllBreakpointToolStripMenuItem_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
            // 
            // toolStripButtonDownload
            // 
            this.toolStripButtonDownload.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonDownload.Image = global::IDE.Properties.Resources.Download;
            resources.ApplyResources(this.toolStripButtonDownload, "toolStripButtonDownload");
            this.toolStripButtonDownload.Name = "toolStripButtonDownload";
            this.toolStripButtonDownload.Click += new System.EventHandler(this.toolStripButtonDownload_Click);
            // 
            // toolStripBuild
            // 
            resources.ApplyResources(this.toolStripBuild, "toolStripBuild");
            this.toolStripBuild.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripBuild.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel2,
            this.toolStripComboBoxProjectCompileVersion,
            this.toolStripButtonBuild,
            this.toolStripButtonRebuild});
            this.toolStripBuild.Name = "toolStripBuild";
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            resources.ApplyResources(this.toolStripLabel2, "toolStripLabel2");
            // 
            // toolStripComboBoxProjectCompileVersion
            // 
            this.toolStripComboBoxProjectCompileVersion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.toolStripComboBoxProjectCompileVersion.Name = "toolStripComboBoxProjectCompileVersion";
            resources.ApplyResources(this.toolStripComboBoxProjectCompileVersion, "toolStripComboBoxProjectCompileVersion");
            this.toolStripComboBoxProjectCompileVersion.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxProjectCompileVersion_SelectedIndexChanged);
            // 
            // toolStripButtonBuild
            // 
            resources.ApplyResources(this.toolStripButtonBuild, "toolStripButtonBuild");
            this.toolStripButtonBuild.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonBuild.Name = "toolStripButtonBuild";
            this.toolStripButtonBuild.Click += new System.EventHandler(this.compileToolStripMenuItem_Click);
            // 
            // toolStripButtonRebuild
            // 
            resources.ApplyResources(this.toolStripButtonRebuild, "toolStripButtonRebuild");
            this.toolStripButtonRebuild.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRebuild.Name = "toolStripButtonRebuild";
            this.toolStripButtonRebuild.Click += new System.EventHandler(this.compileToolStripMenuItem_Click);
            // 
            // toolStripOption
            // 
            resources.ApplyResources(this.toolStripOption, "toolStripOption");
            this.toolStripOption.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripOption.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonCodeOption,
            this.toolStripButtonSettings,
            this.toolStripButtonChangeChip,
            this.toolStripButtonOpenWriter});
            this.toolStripOption.Name = "toolStripOption";
            // 
            // toolStripButtonCodeOption
            // 
            this.toolStripButtonCodeOption.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonCodeOption.Image = global::IDE.Properties.Resources.code;
            resources.ApplyResources(this.toolStripButtonCodeOption, "toolStripButtonCodeOption");
            this.toolStripButtonCodeOption.Name = "toolStripButtonCodeOption";
            this.toolStripButtonCodeOption.Click += new System.EventHandler(this.toolStripButtonCodeOption_Click);
            // 
            // toolStripButtonSettings
            // 
            this.toolStripButtonSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonSettings.Image = global::IDE.Properties.Resources.settings;
            resources.ApplyResources(this.toolStripButtonSettings, "toolStripButtonSettings");
            this.toolStripButtonSettings.Name = "toolStripButtonSettings";
            this.toolStripButtonSettings.Click += new System.EventHandler(this.toolStripButtonSettings_Click);
            // 
            // toolStripButtonChangeChip
            // 
            this.toolStripButtonChangeChip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonChangeChip.Image = global::IDE.Properties.Resources.change_chip;
            resources.ApplyResources(this.toolStripButtonChangeChip, "toolStripButtonChangeChip");
            this.toolStripButtonChangeChip.Name = "toolStripButtonChangeChip";
            this.toolStripButtonChangeChip.Click += new System.EventHandler(this.toolStripButtonChangeChip_Click);
            // 
            // toolStripButtonOpenWriter
            // 
            this.toolStripButtonOpenWriter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonOpenWriter.Image = global::IDE.Properties.Resources.CytaTroWriterII_Icon_2;
            resources.ApplyResources(this.toolStripButtonOpenWriter, "toolStripButtonOpenWriter");
            this.toolStripButtonOpenWriter.Name = "toolStripButtonOpenWriter";
            this.toolStripButtonOpenWriter.Click += new System.EventHandler(this.toolStripButtonOpenWriter_Click);
            // 
            // toolStripCodeEdit
            // 
            resources.ApplyResources(this.toolStripCodeEdit, "toolStripCodeEdit");
            this.toolStripCodeEdit.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripCodeEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonComments,
            this.toolStripButtonUncomments,
            this.toolStripSeparator17,
            this.toolStripButtonNvgForward,
            this.toolStripButtonNvgBackward});
            this.toolStripCodeEdit.Name = "toolStripCodeEdit";
            // 
            // toolStripButtonComments
            // 
            this.toolStripButtonComments.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonComments.Image = global::IDE.Properties.Resources.annotation;
            resources.ApplyResources(this.toolStripButtonComments, "toolStripButtonComments");
            this.toolStripButtonComments.Name = "toolStripButtonComments";
            this.toolStripButtonComments.Click += new System.EventHandler(this.toolStripButtonComments_Click_1);
            // 
            // toolStripButtonUncomments
            // 
            this.toolStripButtonUncomments.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonUncomments.Image = global::IDE.Properties.Resources.kill_annotation;
            resources.ApplyResources(this.toolStripButtonUncomments, "toolStripButtonUncomments");
            this.toolStripButtonUncomments.Name = "toolStripButtonUncomments";
            this.toolStripButtonUncomments.Click += new System.EventHandler(this.toolStripButtonUncomments_Click_1);
            // 
            // toolStripSeparator17
            // 
            this.toolStripSeparator17.Name = "toolStripSeparator17";
            resources.ApplyResources(this.toolStripSeparator17, "toolStripSeparator17");
            // 
            // toolStripButtonNvgForward
            // 
            this.toolStripButtonNvgForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNvgForward.Image = global::IDE.Properties.Resources.forword;
            resources.ApplyResources(this.toolStripButtonNvgForward, "toolStripButtonNvgForward");
            this.toolStripButtonNvgForward.Name = "toolStripButtonNvgForward";
            this.toolStripButtonNvgForward.Click += new System.EventHandler(this.toolStripButtonNvgForward_Click);
            // 
            // toolStripButtonNvgBackward
            // 
            this.toolStripButtonNvgBackward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonNvgBackward.Image = global::IDE.Properties.Resources.backward;
            resources.ApplyResources(this.toolStripButtonNvgBackward, "toolStripButtonNvgBackward");
            this.toolStripButtonNvgBackward.Name = "toolStripButtonNvgBackward";
            this.toolStripButtonNvgBackward.Click += new System.EventHandler(this.toolStripButtonNvgBackward_Click);
            // 
            // FormMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.toolStripCodeEdit);
            this.Controls.Add(this.toolStripOption);
            this.Controls.Add(this.toolStripBuild);
            this.Controls.Add(this.menuStripMain);
            this.Controls.Add(this.toolStripDebug);
            this.Controls.Add(this.toolStripStardand);
            this.Controls.Add(this.statusStripMain);
            this.IsMdiContainer = true;
            this.Name = "FormMain";
            this.ShowIcon = false;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Activated += new System.EventHandler(this.FormMain_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormMain_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.Leave += new System.EventHandler(this.FormMain_Leave);
            this.statusStripMain.ResumeLayout(false);
            this.statusStripMain.PerformLayout();
            this.menuStripMain.ResumeLayout(false);
            this.menuStripMain.PerformLayout();
            this.toolStripStardand.ResumeLayout(false);
            this.toolStripStardand.PerformLayout();
            this.toolStripDebug.ResumeLayout(false);
            this.toolStripDebug.PerformLayout();
            this.toolStripBuild.ResumeLayout(false);
            this.toolStripBuild.PerformLayout();
            this.toolStripOption.ResumeLayout(false);
            this.toolStripOption.PerformLayout();
            this.toolStripCodeEdit.ResumeLayout(false);
            this.toolStripCodeEdit.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.Windows.Forms.StatusStrip statusStripMain;
        private System.Windows.Forms.ToolStripStatusLabel statusLabelNotice;
        private System.Windows.Forms.ToolStripStatusLabel statusLabelVersion;
        private System.Windows.Forms.MenuStrip menuStripMain;
        private System.Windows.Forms.ToolStripMenuItem menuFile;
        private System.Windows.Forms.ToolStripMenuItem menuFileNew;
        private System.Windows.Forms.ToolStripMenuItem menuFileNewFile;
        private System.Windows.Forms.ToolStripMenuItem menuFileNewProject;
        private System.Windows.Forms.ToolStripMenuItem menuFileOpenFile;
        private System.Windows.Forms.ToolStripMenuItem menuFileCloseFile;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem menuFileOpenProject;
        private System.Windows.Forms.ToolStripMenuItem menuFileCloseProject;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem menuFileSave;
        private System.Windows.Forms.ToolStripMenuItem menuFileSaveAll;
        private System.Windows.Forms.ToolStripMenuItem menuFileSaveAs;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem menuFileProjectSettings;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem menuFileExit;
        private System.Windows.Forms.ToolStripMenuItem menuEdit;
        private System.Windows.Forms.ToolStripMenuItem menuEditUndo;
        private System.Windows.Forms.ToolStripMenuItem menuEditRedo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem menuEditCut;
        private System.Windows.Forms.ToolStripMenuItem menuEditCopy;
        private System.Windows.Forms.ToolStripMenuItem menuEditPaste;
        private System.Windows.Forms.ToolStripMenuItem menuEditDelete;
        private System.Windows.Forms.ToolStripMenuItem menuEditSelectAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem menuEditFind;
        private System.Windows.Forms.ToolStripMenuItem menuEditReplace;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem selectionForwardToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectionBackwardToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuView;
        private System.Windows.Forms.ToolStripMenuItem menuViewProjectWindow;
        private System.Windows.Forms.ToolStripMenuItem menuViewOutputWindow;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator16;
        private System.Windows.Forms.ToolStripMenuItem menuViewToolbar;
        private System.Windows.Forms.ToolStripMenuItem menuViewBuildToolbar;
        private System.Windows.Forms.ToolStripMenuItem menuViewEditToolbar;
        private System.Windows.Forms.ToolStripMenuItem menuViewDebugToolbar;
        private System.Windows.Forms.ToolStripMenuItem menuViewStardandToolbar;
        private System.Windows.Forms.ToolStripMenuItem menuViewDebugWindow;
        private System.Windows.Forms.ToolStripMenuItem menuViewSfrWindow;
        private System.Windows.Forms.ToolStripMenuItem menuViewRamWindow;
        private System.Windows.Forms.ToolStripMenuItem menuViewWatchWindow;
        private System.Windows.Forms.ToolStripMenuItem menuViewEEPROMWindow;
        private System.Windows.Forms.ToolStripMenuItem menuViewDisassemblyWindow;
        private System.Windows.Forms.ToolStripMenuItem menuProject;
        private System.Windows.Forms.ToolStripMenuItem menuProjectNewProject;
        private System.Windows.Forms.ToolStripMenuItem menuProjectOpenProject;
        private System.Windows.Forms.ToolStripMenuItem menuProjectCloseProject;
        private System.Windows.Forms.ToolStripMenuItem menuProjectSaveProject;
        private System.Windows.Forms.ToolStripMenuItem menuProjectSaveAsProject;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem menuProjectAddFile;
        private System.Windows.Forms.ToolStripMenuItem menuProjectAddFolder;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuProjectSetCodeOption;
        private System.Windows.Forms.ToolStripMenuItem menuProjectSettings;
        private System.Windows.Forms.ToolStripMenuItem menuProjectChangeChip;
        private System.Windows.Forms.ToolStripMenuItem menuBuild;
        private System.Windows.Forms.ToolStripMenuItem menuBuildBuild;
        private System.Windows.Forms.ToolStripMenuItem menuBuildRebuild;
        private System.Windows.Forms.ToolStripMenuItem menuBuildStop;
        private System.Windows.Forms.ToolStripMenuItem menuBuildClean;
        private System.Windows.Forms.ToolStripMenuItem menuDebug;
        private System.Windows.Forms.ToolStripMenuItem menuDebugStartDebug;
        private System.Windows.Forms.ToolStripMenuItem menuDebugExitDebug;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem menuDebugReset;
        private System.Windows.Forms.ToolStripMenuItem menuDebugRun;
        private System.Windows.Forms.ToolStripMenuItem menuDebugStepIn;
        private System.Windows.Forms.ToolStripMenuItem menuDebugStepOut;
        private System.Windows.Forms.ToolStripMenuItem menuDebugStepOver;
        private System.Windows.Forms.ToolStripMenuItem menuDebugPause;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem menuDebugRunToCursor;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem menuDebugToggleBreakpoint;
        private System.Windows.Forms.ToolStripMenuItem menuDebugKillAllBreakpoint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator18;
        private System.Windows.Forms.ToolStripMenuItem readEEPROMToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadEEPROMFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportEEPORMDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem eepromEraseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuOption;
        private System.Windows.Forms.ToolStripMenuItem menuOptionSettings;
        private System.Windows.Forms.ToolStripMenuItem menuTool;
        private System.Windows.Forms.ToolStripMenuItem readDeviceInfoToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem menuWindow;
        private System.Windows.Forms.ToolStripMenuItem menuWindowNewWindow;
        private System.Windows.Forms.ToolStripMenuItem menuWindowCloseAllWindow;
        private System.Windows.Forms.ToolStripMenuItem menuHelp;
        private System.Windows.Forms.ToolStripMenuItem menuHelpAbout;
        private System.Windows.Forms.ToolStripMenuItem MenuItemUpdate;
        private System.Windows.Forms.ToolStripMenuItem readCodeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem showDebugWindowToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStripStardand;
        private System.Windows.Forms.ToolStripButton toolStripButtonNew;
        private System.Windows.Forms.ToolStripButton toolStripButtonAddFile;
        private System.Windows.Forms.ToolStripButton toolStripButtonOpen;
        private System.Windows.Forms.ToolStripButton toolStripButtonSaveFile;
        private System.Windows.Forms.ToolStripButton toolStripButtonSaveAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripButton toolStripButtonUndo;
        private System.Windows.Forms.ToolStripButton toolStripButtonRedo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripButton toolStripButtonCut;
        private System.Windows.Forms.ToolStripButton toolStripButtonCopy;
        private System.Windows.Forms.ToolStripButton toolStripButtonPaste;
        private System.Windows.Forms.ToolStripButton toolStripButtonDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        private System.Windows.Forms.ToolStripTextBox toolStripTextBoxFind;
        private System.Windows.Forms.ToolStripButton toolStripButtonFoundPrev;
        private System.Windows.Forms.ToolStripButton toolStripButtonNext;
        private System.Windows.Forms.ToolStripButton toolStripButtonFind;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator14;
        private System.Windows.Forms.ToolStripButton toolStripButtonHelp;
        private System.Windows.Forms.ToolStrip toolStripDebug;
        private System.Windows.Forms.ToolStripButton toolStripButtonStartDebug;
        private System.Windows.Forms.ToolStripButton toolStripButtonStopDebug;
        private System.Windows.Forms.ToolStripButton toolStripButtonReset;
        private System.Windows.Forms.ToolStripButton toolStripButtonRun;
        private System.Windows.Forms.ToolStripButton toolStripButtonStepIn;
        private System.Windows.Forms.ToolStripButton toolStripButtonStepOut;
        private System.Windows.Forms.ToolStripButton toolStripButtonStepOver;
        private System.Windows.Forms.ToolStripButton toolStripButtonPause;
        private System.Windows.Forms.ToolStripButton toolStripButtonRunToCursor;
        private System.Windows.Forms.ToolStripButton toolStripButtonToggleBreakpoint;
        private System.Windows.Forms.ToolStripButton toolStripButtonKillAllBreakpoint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripButton toolStripButtonDownload;
        private System.Windows.Forms.ToolStrip toolStripBuild;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripComboBox toolStripComboBoxProjectCompileVersion;
        private System.Windows.Forms.ToolStripButton toolStripButtonBuild;
        private System.Windows.Forms.ToolStripButton toolStripButtonRebuild;
        private System.Windows.Forms.ToolStrip toolStripOption;
        private System.Windows.Forms.ToolStripButton toolStripButtonCodeOption;
        private System.Windows.Forms.ToolStripButton toolStripButtonSettings;
        private System.Windows.Forms.ToolStripButton toolStripButtonChangeChip;
        private System.Windows.Forms.ToolStripButton toolStripButtonOpenWriter;
        private System.Windows.Forms.ToolStrip toolStripCodeEdit;
        private System.Windows.Forms.ToolStripButton toolStripButtonComments;
        private System.Windows.Forms.ToolStripButton toolStripButtonUncomments;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator17;
        private System.Windows.Forms.ToolStripButton toolStripButtonNvgForward;
        private System.Windows.Forms.ToolStripButton toolStripButtonNvgBackward;
    }
}
