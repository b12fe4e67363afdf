/*
 * Builds the main window's docking layout and switches the debug commands between edit and debug
 * states. DockableLayout turns each tool form into a borderless child and puts the project and
 * class forms into tabs. It then assigns every tool form to a dock window and groups those windows
 * into sites on the left, right and bottom containers. Finally it replaces the form's controls
 * with the document area, the containers, the toolbar and the strips. The layout starts in edit
 * state with the debug windows hidden; the Show methods bring single windows back through the same
 * dock manager, and the two state methods enable or disable one shared set of debug menu items and
 * toolbar buttons.
 */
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
using IDE.Src.Debuger;
using IDE.Src.GUIs.DockForms;
using IDE.Src.USBDriver;
using IDE.Src.USBDriver.Dialog;
using IDE.Src.Utils;
using IDE.Src.Utils.LocaleRes;

namespace IDE
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// This rebuilds the whole form layout and removes every control that was on the form
        /// before. The last Controls.Add calls land in front of the earlier ones, so the fill
        /// document area is laid out after the docked edge containers.
        /// </summary>
        public void DockableLayout()
        {
            #region 编辑工具条按钮的设置
            // Runs first, so the debug menu items and toolbar buttons are already disabled when
            // the layout appears; SetDebugModeControlState does the reverse.
            SetEditModeControlState();               //设置编辑模式的调试菜单状态
            #endregion

            #region 添加窗体到框架
            //原则：*********如果添加到框架进行操作，会不起作用************
            _messageInfoFrom.TopLevel = false;
            // A Form can only be put inside another control once TopLevel is false; WinForms
            // throws ArgumentException when a top-level form is added to a Controls collection, so
            // these assignments must come before the Content and Controls.Add steps below.
            _projectFrom.TopLevel = false;
            _classViewForm.TopLevel = false;
            _sfrFrom.TopLevel = false;
            _ramView.TopLevel = false;
            _watchView.TopLevel = false;
            _disassemblyForm.TopLevel = false;
            _eepromFormView.TopLevel = false;
            #endregion

            #region 设置无边框的样式

            // Without a border, each embedded form shows no caption bar or sizing frame of its
            // own.
            _messageInfoFrom.FormBorderStyle = FormBorderStyle.None;
            _projectFrom.FormBorderStyle = FormBorderStyle.None;
            _classViewForm.FormBorderStyle = FormBorderStyle.None;
            _sfrFrom.FormBorderStyle = FormBorderStyle.None;
            _watchView.FormBorderStyle = FormBorderStyle.None;
            _ramView.FormBorderStyle = FormBorderStyle.None;
            _disassemblyForm.FormBorderStyle = FormBorderStyle.None;
            _eepromFormView.FormBorderStyle = FormBorderStyle.None;
            #endregion

            #region 设置子窗体填充框架控件
            // Fill makes each form follow the size of whatever later hosts it, either a tab page's
            // content or a dock window.
            _projectFrom.Dock = DockStyle.Fill;
            _classViewForm.Dock = DockStyle.Fill;

            _ramView.Dock = DockStyle.Fill;
            _watchView.Dock = DockStyle.Fill;
            _messageInfoFrom.Dock = DockStyle.Fill;
            _sfrFrom.Dock = DockStyle.Fill;
            _disassemblyForm.Dock = DockStyle.Fill;
            _eepromFormView.Dock = DockStyle.Fill;
            #endregion

 

            #region 显示
            // A form with TopLevel false is not shown by its parent on its own, so each one is
            // made visible here; whether its dock window is visible is decided separately by the
            // dock manager.
            _projectFrom.Visible = true;
            _classViewForm.Visible = true;

            _messageInfoFrom.Visible = true;
            _ramView.Visible = true;
            _watchView.Visible = true;

            _sfrFrom.Visible = true;
            _disassemblyForm.Visible = true;
            _eepromFormView.Visible = true;

            #endregion

            #region 创建TAB页，成为项目TabForm
            //项目管理 2013 添加类视图                
            pageProject.Text = ("项目");
            pageProject.Img = Resources.project;
            // Clearing the content before adding keeps a repeated call from stacking a second copy
            // of the same form in the page.
            pageProject.Content.Controls.Clear();
            pageProject.Content.Controls.Add(_projectFrom);

            pageClassView.Text = ("类");
            pageClassView.Img = Resources.class_view;
            pageClassView.Content.Controls.Clear();
            pageClassView.Content.Controls.Add(_classViewForm);

            // Pages are cleared first so that calling this again does not add duplicate tabs.
            projectTabCtrl.ClearPages();
            projectTabCtrl.AddPage(pageProject);
            projectTabCtrl.AddPage(pageClassView);
            projectTabCtrl.Dock = DockStyle.Fill;
            projectTabCtrl.Text = ("项目窗口");
            #endregion


            #region 创建每个停靠窗口在框架中的位置
            // 左
            // 项目管理
            DockSite ds = new DockSite();
            // A new DockSite is created for each group of dock windows, so the left container
            // receives two sites: one for the project tabs and one for the disassembly form.
            ds.DockDirection = DockDirectionType.Left;
            ds.Manager = dockManager;
            ds.Size = new Size(300, 200);

            // The project dock window hosts the whole tab control rather than a single form, so
            // the project and class views share one dock window.
            dockWndProject.Content = projectTabCtrl;

            ds.AddDockWindow(dockWndProject);
            dockManager.DockContainerLeft.AddDockSite(ds);

            ds = new DockSite();
            ds.DockDirection = DockDirectionType.Left;
            ds.Manager = dockManager;
            ds.Size = new Size(300, 200);
            dockWndDisassembly.Content = _disassemblyForm;
            ds.AddDockWindow(dockWndDisassembly);
            dockManager.DockContainerLeft.AddDockSite(ds);

            // 右
            // 变量窗口
            ds = new DockSite();
            ds.DockDirection = DockDirectionType.Right;
            ds.Manager = dockManager;
            ds.Size = new Size(400, 200);
            // The SFR and RAM views go into one site, just as the output, watch and EEPROM views
            // below share the bottom site.
            dockWndSfr.Content = _sfrFrom;
            ds.AddDockWindow(dockWndSfr);
            dockWndRam.Content = _ramView;
            ds.AddDockWindow(dockWndRam);
            dockManager.DockContainerRight.AddDockSite(ds);


            // 下
            // 输出窗口
            ds = new DockSite();
            ds.DockDirection = DockDirectionType.Bottom;
            ds.Manager = dockManager;
            ds.Size = new Size(200, 200);
            dockWndOutput.Content = _messageInfoFrom;

            ds.AddDockWindow(dockWndOutput);
            dockWndWatch.Content = _watchView;
            ds.AddDockWindow(dockWndWatch);

            dockWndEeprom.Content = _eepromFormView;
            ds.AddDockWindow(dockWndEeprom);

            dockManager.DockContainerBottom.AddDockSite(ds);
            #endregion

            #region 设置中间父窗口到框架
            //中间必须大于一个窗口
            Control tabForm = dockManager.GetDocumentWindow();
            // The document window taken from the dock manager is registered as the client window,
            // and this same control is the first one added to the form below.
            dockManager.SetClientWindow(tabForm);

            #region 将框架控件添加到Form中
            //添加各个停靠窗口到窗体到内部
            Controls.Clear();
            // WinForms docks children from the end of the Controls collection toward its start.
            // The status strip and menu strip, added last, take the outer edges first, followed by
            // the toolbar and the four dock containers. The document window, added first, fills
            // the space that is left.
            Controls.Add(tabForm);
            Controls.Add(dockManager.DockContainerLeft);
            Controls.Add(dockManager.DockContainerRight);
            Controls.Add(dockManager.DockContainerTop);
            Controls.Add(dockManager.DockContainerBottom);
            Controls.Add(_toolBarManager.Top);
            Controls.Add(menuStripMain);
            Controls.Add(statusStripMain);
            #endregion

            #endregion

            #region 隐藏子窗体（也可以在set...window）
            // The debug windows start hidden and are shown later through the Show* methods.
            dockManager.HideWindow(dockWndWatch);
            dockManager.HideWindow(dockWndEeprom);
            dockManager.HideWindow(dockWndSfr);
            dockManager.HideWindow(dockWndRam);
            dockManager.HideWindow(dockWndDisassembly);
            #endregion

        }
        //显示RamView
        public void ShowRamView()
        {

            // Undoes the HideWindow call that DockableLayout made for this dock window; each of
            // the other Show methods does the same for one window.
            dockManager.ShowWindow(dockWndRam);
        }
        //显示WatchView
        public void ShowWatchView()
        {

            dockManager.ShowWindow(dockWndWatch);

        }
        //显示EEPROMView
        public void ShowEEPROMView()
        {

            dockManager.ShowWindow(dockWndEeprom);

        }
        //显示DisassemblyWindow
        public void ShowDisassemblyWindow()
        {

            dockManager.ShowWindow(dockWndDisassembly);

        }
        //显示SFRView
        public void ShowSfrView()
        {

            dockManager.ShowWindow(dockWndSfr);

        }
        //显示OutputView
        public void ShowOutputView()
        {

            // Unlike the debug windows, the output window is left visible by DockableLayout; this
            // call shows it again whenever it is hidden.
            dockManager.ShowWindow(dockWndOutput);

        }
        //显示ProjectView
        public void ShowProjectView()
        {

            // The project window is also left visible by DockableLayout, so this only has an
            // effect once it is hidden.
            dockManager.ShowWindow(dockWndProject);

        }
        /// <summary>
        /// 设置调试状态
        /// </summary>
        public void SetDebugModeControlState()
        {
            #region 调试菜单的设置
            // Enables exactly the eight menu items and seven toolbar buttons that
            // SetEditModeControlState disables; a control added to one list needs the same line in
            // the other so the two states stay mirror images.
            menuDebugPause.Enabled = true;
            menuDebugReset.Enabled = true;
            menuDebugRun.Enabled = true;
            menuDebugRunToCursor.Enabled = true;
            menuDebugStepIn.Enabled = true;
            menuDebugStepOut.Enabled = true;
            menuDebugStepOver.Enabled = true;
            menuViewDebugWindow.Enabled = true;
            #endregion

            #region 调试工具条按钮的设置
            toolStripButtonReset.Enabled = true;
            toolStripButtonRun.Enabled = true;
            toolStripButtonRunToCursor.Enabled = true;
            toolStripButtonPause.Enabled = true;
            toolStripButtonStepIn.Enabled = true;
            toolStripButtonStepOut.Enabled = true;
            toolStripButtonStepOver.Enabled = true;
            #endregion
        }

        /// <summary>
        /// 设置编辑状态
        /// </summary>
        public void SetEditModeControlState()
        {
            #region 调试菜单的设置
            // Called at the start of DockableLayout, so the IDE always begins with every debug
            // command unavailable.
            menuDebugPause.Enabled = false;
            menuDebugReset.Enabled = false;
            menuDebugRun.Enabled = false;
            menuDebugRunToCursor.Enabled = false;
            menuDebugStepIn.Enabled = false;
            menuDebugStepOut.Enabled = false;
            menuDebugStepOver.Enabled = false;
            menuViewDebugWindow.Enabled = false;
            #endregion

            #region 调试工具条按钮的设置
            toolStripButtonReset.Enabled = false;
            toolStripButtonRun.Enabled = false;
            toolStripButtonRunToCursor.Enabled = false;
            toolStripButtonPause.Enabled = false;
            toolStripButtonStepIn.Enabled = false;
            toolStripButtonStepOut.Enabled = false;
            toolStripButtonStepOver.Enabled = false;
            #endregion
        }
    }
}
