/*
 * Gives other code access to the main window's managers and dock forms through get-only properties
 * over private fields that the FormMain constructor creates; ActivateDocumentForm is the only
 * settable one. Each getter returns the field as it is at that moment, so a caller that keeps a
 * reference may hold an object the form has since replaced.
 */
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
        #region Public属性（暴露子窗口实例的属性 除了Debug）

        /// <summary>
        /// 项目管理类
        /// </summary>
        public ProjectManager PrjManager
        {
            get { return _prjManager; }
        }
        /// <summary>
        /// Returns _debuger, which DoDownLoad replaces with a new instance on each download and
        /// which can be null, as DoDownLoad's own null check shows; read it when needed rather than
        /// caching it.
        /// </summary>
        public AbstractDebuger Debuger
        {
            get { return _debuger; }
        }
        /// <summary>
        /// 编译管理类
        /// </summary>
        public CompilerManager CompilerManager
        {
            get { return _compilerManager; }
        }
        /// <summary>
        /// 只读搜索类
        /// </summary>
        public Searcher CurSearcher
        {
            get
            {
                return _search;
            }
        }
        /// <summary>
        /// 文档窗体管理类
        /// </summary>
        public DocumentFormManager DocFormManager
        {
            get
            {
                return _docFormManager;
            }
        }
        #region 调试的子窗口实例
        /// <summary>
        /// Watch1窗体
        /// </summary>
        public FormWatch Watch1From
        {
            get
            {
                return _watch1From;
            }

        }
        /// <summary>
        /// Watch2窗体
        /// </summary>
        public FormWatch Watch2From
        {
            get
            {
                return _watch2From;
            }

        }
        /// <summary>
        /// Watch3窗体
        /// </summary>
        public FormWatch Watch3From
        {
            get
            {
                return _watch3From;
            }

        }
        /// <summary>
        /// Watch4窗体
        /// </summary>
        public FormWatch Watch4From
        {
            get
            {
                return _watch4From;
            }

        }
        /// <summary>
        /// EEPROM窗体
        /// </summary>
        public FormEEPROM EepromForm
        {
            get
            {
                return _eepromForm;
            }

        }
        /// <summary>
        /// A separate instance from EepromForm; the constructor creates both.
        /// </summary>
        public FormEepromView EepromFormView
        {
            get
            {
                return _eepromFormView;
            }

        }
        /// <summary>
        /// RAM0窗体
        /// </summary>
        public FormRamBank RamBank0Form
        {
            get
            {
                return _ramBank0From;

            }

        }
        #endregion

        /// <summary>
        ///  用于跳转到光标所在的位置
        /// </summary>
        public FormDocument ActivateDocumentForm
        {
            // Plain auto-property with no checks; it is null until some code assigns it.
            get;
            set;
        }
        /*************2013.10.29*******************/
        /// <summary>
        /// 查找窗口
        /// </summary>
        public FormFind FindWindow
        {
            get { return _findWindow; }
        }
        public FormDisassembly DisassemblyForm
        {
            get { return _disassemblyForm; }
        }

        /// <summary>
        /// This output window is where the EEPROM and download methods write their progress and
        /// result lines.
        /// </summary>
        public FormMessageInfo MessageForm
        {
            get { return _messageInfoFrom; }
        }
        #endregion
    }
}
