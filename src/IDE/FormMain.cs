/*
 * Builds the IDE main window. Field initializers create the dock windows, project tab pages,
 * searcher and find window. The constructor then fills the compile configuration list and
 * registers the toolbars. It creates the project and compiler managers and the dock forms and
 * wires their events to FormMain handlers. After setting the status bar and the starting menu
 * state and laying out the dock windows, it starts a background update thread. Order matters where
 * a later step uses an earlier object, such as the project manager whose event the EEPROM form
 * subscribes to near the end.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using DockToolbar;
using Microsoft.Win32;
using ZDockManager;

using DebugService;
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
        /// These dock windows are created as field initializers, so they exist before the
        /// constructor calls DockableLayout.
        /// </summary>
        private ZDockManager.DockableWindow dockWndProject = new DockableWindow();          //项目窗口
        private ZDockManager.DockableWindow dockWndSfr = new DockableWindow();              //SFR窗口
        private ZDockManager.DockableWindow dockWndRam = new DockableWindow();              //RAM窗口
        private ZDockManager.DockableWindow dockWndWatch = new DockableWindow();            //WATCH窗口
        private ZDockManager.DockableWindow dockWndOutput = new DockableWindow();           //OUTPUT窗口
        private ZDockManager.DockableWindow dockWndEeprom = new DockableWindow();           //EEPROM窗口
        private ZDockManager.DockableWindow dockWndDisassembly = new DockableWindow();           //反汇编窗口

        private Z3DTabCtrl projectTabCtrl = new Z3DTabCtrl();           //ZGL添加的多页窗口
        private Z3DTabPage pageProject = new Z3DTabPage();              //最上层的TAB项目页
        private Z3DTabPage pageClassView = new Z3DTabPage();               //最上层的TAB类页

        private Searcher _search = new Searcher();                          //搜索类
        private FormConnectTip _connectTipForm = new FormConnectTip();        //断开连接还是继续
        private FormFind _findWindow = new FormFind();                      //查找小窗口


        public string AppName = IDEGlobal.GetAppNameString();                //产品名称
        /// <summary>
        /// This text is what the status bar's version label shows.
        /// </summary>
        public string Version = string.Format("Ver : {0}", AboutBox.AssemblyVersion);              //当前正在使用的IDE版本号
        public bool LayoutFloat = true;                      //设置布局状态,系统提供两中方式，Float 是浮动布局 不是浮动就是文档相关

        private bool savePromptShow = true;                  //当IDE退出的时候保存窗口是否显示，目的为了防止弹出多个保存窗口
        private byte[] USB_CLASSGUID = new byte[16] {0xb2, 0x55, 0x1e, 0x4d, 0x6f, 0xf1, 0xcf, 0x11,
                                                     0x88, 0xcb, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30};

        /// <summary>
        /// Shown by msgFrmShowMessage and hidden through msgFrmHide in DoDownLoad's finally block.
        /// </summary>
        public FormMsg msgFrm = new FormMsg();//上电检测
        /// <summary>
        /// Starts at the same default value the compile configuration combo box is given in the
        /// constructor.
        /// </summary>
        private string oldCompileConfiguration = Project.DEFAULT_CONFIG;
        #endregion

        #region 构造函数
        public FormMain()
        {
            // Designer-created controls are only usable after InitializeComponent, so it runs
            // first.
            InitializeComponent();

            this.Text = AppName;        //设置IDE标题         
            msgFrm.Owner = Program.mainForm;
            #region 设置编译版本选择选项
            toolStripComboBoxProjectCompileVersion.Items.Add("Compatible");
            toolStripComboBoxProjectCompileVersion.Items.Add("Debug");
            toolStripComboBoxProjectCompileVersion.Items.Add("Release");
            // DoDownLoad copies this combo box Text into Debuger.CompileConfiguration, so the
            // selection here decides the configuration used for download.
            toolStripComboBoxProjectCompileVersion.Text = Project.DEFAULT_CONFIG;
            #endregion

            MainMenuStrip = menuStripMain;//设置主菜单
            #region 实例化工具条管理类
            _toolBarManager = new ToolBarManager(this, this);
            _toolBarManager.AddControl(toolStripStardand);
            _toolBarManager.AddControl(toolStripCodeEdit);
            _toolBarManager.AddControl(toolStripDebug);
            _toolBarManager.AddControl(toolStripBuild);
            _toolBarManager.AddControl(toolStripOption);
            #endregion

            #region 实例化停靠框架类及内部子窗口
            dockManager = new DockManager(this);

            // Created before the dock forms and before PrjManager.OnProjectManagerEvent is
            // subscribed further down.
            _prjManager = new ProjectManager();                                              //实例化项目管理类
            _messageInfoFrom = new FormMessageInfo(this, ("输出窗口"));       //输出窗口
            _projectFrom = new FormProject(this, ("项目窗口"));               //项目窗口
            _sfrFrom = new FormReg(this, ("寄存器窗口"));                              //sfr窗口
            _ramBank0From = new FormRamBank(this, ("Ram窗口"));       //Ram窗口
            _watch1From = new FormWatch(this, ("Watch - 1"));                     //Watch 窗口1
            _watch2From = new FormWatch(this, ("Watch - 2"));                      //Watch 窗口2
            _watch3From = new FormWatch(this, ("Watch - 3"));                     //Watch 窗口3
            _watch4From = new FormWatch(this, ("Watch - 4"));                     //Watch 窗口4

            //new add ！不要循环，这里非常重要 类视图窗口比较特殊
            _classViewForm = new FormClassView();

            _ramView = new FormRamView(this);                                 //Ram窗口
            _watchView = new FormWatchView(this);                             //Watch 窗口
            _disassemblyForm = new FormDisassembly(this);                             //反汇编窗口
            
            // ReadEEPROM passes data to this form, and DoExportEEPROMData reads EEdat back from
            // it.
            _eepromForm = new FormEEPROM(this);                               //EEPROM 窗口
            _eepromFormView = new FormEepromView(this);                               //EEPROM 窗口

            _docFormManager = new DocumentFormManager(this);
            _projectFrom.OnFileOperation += new EventHandler<IDEFileActionEventArgs>(_projectFrom_OnFileOperation);
            #endregion

            //以下事件定义的作用为了调整窗体的状态 以前没有这个需求。
            #region 对编译管理电实例化及事件初始化
            _compilerManager = new CompilerManager();
            _compilerManager.MainForm = this;//2013.8.9

            // Standard error and standard output of the compiler process go to the same handler,
            // so both appear through one path.
            _compilerManager.CommandExe.OnFinishedAll += new EventHandler<RedirectDll.ConsoleFinishedEventArgs>(_commandExe_OnFinishedAll);
            _compilerManager.CommandExe.OnStdErrorData += new EventHandler<RedirectDll.ConsoleInputReadEventArgs>(CommandExe_OnStdOutputData);
            _compilerManager.CommandExe.OnStdOutputData += new EventHandler<RedirectDll.ConsoleInputReadEventArgs>(CommandExe_OnStdOutputData);
            _compilerManager.OnCompileManagerMessage += new EventHandler<CompileManagerMessageEventArgs>(_compilerManager_OnCompileManagerMessage);
            #endregion

            //初始化跳到光标所在行的事件
            _messageInfoFrom.FrmOutput.OnLeftButtonDbClick += new EventHandler<JumpToFileLineEventArgs>(FrmOutput_OnLeftButtonDbClick);
            // A double click in either the output list or the find-in-files list reaches the same
            // jump handler.
            _messageInfoFrom.FrmFindInFiles.OnLeftButtonDbClick += new EventHandler<JumpToFileLineEventArgs>(FrmOutput_OnLeftButtonDbClick);

            #region 设置IDE状态栏控件
            statusLabelNotice.AutoSize = true;
            statusLabelNotice.Text = "";

            string ver = IDEGlobal.GetVersionString();
            IDEGlobal.Log("Ver:"+ ver);
            // The build time is taken from the last write time of the running assembly file.
            IDEGlobal.Log("Build At:" + System.IO.File.GetLastWriteTime(this.GetType().Assembly.Location));

            statusLabelVersion.Alignment = ToolStripItemAlignment.Right;        //右对齐
            // Width is fixed at 200 while the height follows the standard toolbar.
            statusLabelVersion.Size = new Size(200, toolStripStardand.Height);  //设置大小
            statusLabelVersion.Text = Version;
            #endregion

            #region 设置菜单为选中的状态
            menuViewBuildToolbar.Checked = true;
            menuViewDebugToolbar.Checked = true;
            menuViewEditToolbar.Checked = true;
            menuViewStardandToolbar.Checked = true;
            #endregion

            #region 初始化Find窗口
            FindWindow.onFindWindowAction += new EventHandler<FindWindowActionEventArgs>(FindWindow_onFindWindowAction);
            #endregion

            #region 支持拖拽
            this.AllowDrop = true;
            this.DragEnter += new DragEventHandler(FormMain_DragEnter);
            this.DragDrop += new DragEventHandler(FormMain_DragDrop);
            #endregion

            DocFormManager.OnDocumentFormOpened += new EventHandler(DocFormManager_OnDocumentFormOpened);
            DocFormManager.OnAllDocumentFormClosed += new EventHandler(DocFormManager_OnAllDocumentFormClosed);

            #region 禁用编辑功能的菜单项
            // The edit commands start disabled, since no document form is open yet.
            menuEditCopy.Enabled = false;
            menuEditCut.Enabled = false;
            menuEditDelete.Enabled = false;
            menuEditPaste.Enabled = false;
            menuEditSelectAll.Enabled = false;
            menuEditRedo.Enabled = false;
            menuEditUndo.Enabled = false;

            toolStripButtonPaste.Enabled = false;
            toolStripButtonCopy.Enabled = false;
            toolStripButtonCut.Enabled = false;
            toolStripButtonDelete.Enabled = false;
            toolStripButtonRedo.Enabled = false;
            toolStripButtonUndo.Enabled = false;
            readCodeMenuItem.Visible = false;
            #endregion

            //默认继续调试窗口的按钮隐藏
            showDebugWindowToolStripMenuItem.Visible = false;

            toolStripButtonChangeChip.Visible = true;
            testToolStripMenuItem.Visible = false;//默认不显示测试工具栏

            #region 刷新窗口
            // Floating is allowed before DockableLayout arranges the dock windows.
            dockManager.CanFloat = true;

            DockableLayout();
            #endregion

            // The EEPROM form receives project manager events so it can react when the project
            // changes.
            PrjManager.OnProjectManagerEvent += new EventHandler<IDEFileActionEventArgs>(EepromForm.onProjectChanged);
            // These menu items stay enabled whatever the settings say; the EEPROM methods check
            // eeprom-enable themselves and report a refusal.
            readEEPROMToolStripMenuItem.Enabled = true;
            loadEEPROMFileToolStripMenuItem.Enabled = true;
            exportEEPORMDataToolStripMenuItem.Enabled = true;
            eepromEraseToolStripMenuItem.Enabled = true;

            // _updateManual is cleared before the thread starts, so updateStart sees false.
            _updateManual = false;
            //不阻碍界面显示
            System.Threading.Thread tUpdate = new System.Threading.Thread(updateStart);
            // Reading Handle creates the window handle on this thread if it does not exist yet,
            // and the update work then runs on its own thread so the constructor does not wait for
            // it.
            tUpdate.Start(Handle);
        }

        #endregion

        #region 编写的event和public方法

        /// <summary>
        /// Recreates msgFrm if it has been set to null, shows it and then sets the text.
        /// </summary>
        public void msgFrmShowMessage(string msg)
        {
            if (msgFrm == null)
                msgFrm = new FormMsg();
            msgFrm.Show();
            msgFrm.MessageString = msg;
            // Refresh repaints at once, so the new message appears even while the UI thread is
            // busy with a long operation.
            msgFrm.Refresh();
        }
        #endregion
    }
}
