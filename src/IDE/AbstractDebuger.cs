/*
 * Drives one debugging session for a project. StartDownLoad reads the compiled CCS image and sends
 * program words and configuration words to the device in acknowledged packets. OnDebugStarting
 * then gives commands, image, chip data and symbols to the DebugerAsm actuator and subscribes to
 * its events. The actuator's PC and value events are passed outward, with the PC translated to a
 * source file and line through SymbolManager. Run-control methods only forward to the actuator, so
 * a subclass can redirect them, and ExitDebug removes the subscriptions again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DebugService;
using DebugSymbols;
using IDE.Src;

namespace IDE
{
    /// <summary>
    /// 调试器基类:下载程序,启动和结束调试会话,把运行控制交给执行器(DebugerActuator)。
    /// 子类可以改写运行控制,例如交给反汇编调试器。
    /// </summary>
    public abstract class AbstractDebuger
    {
        #region 事件
        public event EventHandler<DebugEventArgs> OnDebugStart;
        public event EventHandler<DebugEventArgs> OnDebugExit;
        /// <summary>
        /// 停止后PC更新,带有PC对应的源文件和行
        /// </summary>
        public event EventHandler<DebugUpdateValueEventArgs> OnUpdatePcValue;
        /// <summary>
        /// 停止后重新读取了数据,调试窗口刷新
        /// </summary>
        public event EventHandler<EventArgs> OnUpdateValue;
        #endregion

        #region 属性
        /// <summary>
        /// Must be assigned before StartDownLoad, since OnDebugStarting and every run-control
        /// method use it without a null check.
        /// </summary>
        public DebugerAsm DebugerActuator { get; set; }
        public DebugerDisassembly DisassemblyDebuger { get; protected set; }
        /// <summary>
        /// Only a subclass can set this, and it must be non-null before a session starts because
        /// OnDebugStarting calls Load on it.
        /// </summary>
        public SymbolManager Symbols { get; protected set; }
        /// <summary>
        /// 下载的程序映像,字i = MachCodes[2i] | MachCodes[2i+1] &lt;&lt; 8
        /// </summary>
        public byte[] MachCodes { get; protected set; }
        public Project DebugProject { get; private set; }
        public DebugDevice CurDevice { get; set; }
        public FormMain MainForm { get; set; }
        public string CompileConfiguration { get; set; }
        /// <summary>
        /// Becomes true only after download and actuator setup finish without an exception, so a
        /// failed download leaves it false and ExitDebug then does nothing.
        /// </summary>
        public bool Debugging { get; private set; }

        /// <summary>
        /// 调试时读到的RAM,SFR和EEPROM的值
        /// </summary>
        public RamReader RamReader
        {
            get
            {
                return DebugerActuator.ramReader;
            }
        }
        #endregion

        /// <summary>
        /// Set by StartDownLoad and read by OnDebugStarting to find the .sym file, which is why a
        /// session must begin through StartDownLoad.
        /// </summary>
        private string ccsFilePath;

        protected AbstractDebuger()
        {
            Debugging = false;
        }

        public void SetDebugProject(Project p)
        {
            DebugProject = p;
        }

        #region 下载和会话
        /// <summary>
        /// 读取编译生成的CCS文件,下载程序和配置字,然后开始调试
        /// </summary>
        public void StartDownLoad()
        {
            // Uses the same OutputDir\name.ccs rule as CompileEventArgs.CcsPath, so the two must
            // change together.
            ccsFilePath = DebugProject.OutputDir + "\\" + Path.GetFileNameWithoutExtension(DebugProject.ProjectPath) + ".ccs";
            if (!File.Exists(ccsFilePath))
            {
                throw new Exception(string.Format("没有找到文件{0},请先编译项目", ccsFilePath));
            }
            // The image always spans the chip's whole user ROM, so the download length depends on
            // UserRomSize rather than on how much code was compiled.
            Tuple<byte[], byte[]> code = CcsFile.GetCode(ccsFilePath, DebugProject.CurChip.UserRomSize);
            MachCodes = code.Item1;

            //下载程序:起始地址0,长度(字节);Dat[7]由调用者设置(下载后重新上电)
            Commands.CmdDownload.Dat[0] = 0;
            Commands.CmdDownload.Dat[1] = 0;
            // The byte count is packed low byte first into Dat[2..5]; a 2048-word ROM gives 4096 =
            // 0x1000, sent as 00 10 00 00.
            Commands.CmdDownload.Dat[2] = (byte)(MachCodes.Length & 0xFF);
            Commands.CmdDownload.Dat[3] = (byte)((MachCodes.Length >> 8) & 0xFF);
            Commands.CmdDownload.Dat[4] = (byte)((MachCodes.Length >> 16) & 0xFF);
            Commands.CmdDownload.Dat[5] = (byte)((MachCodes.Length >> 24) & 0xFF);
            Commands.CmdDownload.SendForAck();
            // The image goes out in packets of USB_DATA_LEN bytes, and each packet waits for an
            // acknowledgement before the next is sent.
            for (int offset = 0; offset < MachCodes.Length; offset += Commands.USB_DATA_LEN)
            {
                int len = Math.Min(Commands.USB_DATA_LEN, MachCodes.Length - offset);
                // Clearing first pads a short final packet with zeros instead of leftover bytes
                // from the previous packet.
                Array.Clear(Commands.DatCmdCode.Dat, 0, Commands.DatCmdCode.Dat.Length);
                Array.Copy(MachCodes, offset, Commands.DatCmdCode.Dat, 0, len);
                Commands.DatCmdCode.SendForAck();
            }

            //下载配置字:字数,然后每个字2字节
            byte[] config = code.Item2;
            Array.Clear(Commands.CmdDownloadChipConfig.Dat, 0, Commands.CmdDownloadChipConfig.Dat.Length);
            // The first byte carries the word count, so two configuration words give Dat[0] = 2
            // followed by their four bytes, low byte first.
            Commands.CmdDownloadChipConfig.Dat[0] = (byte)(config.Length / 2);
            Array.Copy(config, 0, Commands.CmdDownloadChipConfig.Dat, 1, config.Length);
            Commands.CmdDownloadChipConfig.SendForAck();

            // The actuator is set up before Debugging turns true and OnDebugStart fires, so
            // listeners already see a running session.
            OnDebugStarting();
            Debugging = true;
            if (OnDebugStart != null)
            {
                OnDebugStart(this, new DebugEventArgs());
            }
        }

        /// <summary>
        /// 设置执行器(命令,程序,芯片信息,符号),挂接它的事件并启动它
        /// </summary>
        protected virtual void OnDebugStarting()
        {
            // Relies on ccsFilePath from StartDownLoad; the PC register addresses come from the
            // chip's active simulator description.
            Chip chip = DebugProject.CurChip;

            DebugerActuator.CmdReset = Commands.CmdReset;
            DebugerActuator.CmdRun = Commands.CmdRun;
            DebugerActuator.CmdStep = Commands.CmdStep;
            DebugerActuator.CmdAckNG = Commands.CmdAckNG;
            DebugerActuator.CmdAckOK = Commands.CmdAckOK;
            DebugerActuator.CmdPause = Commands.CmdPause;
            DebugerActuator.CmdRunToAddr = Commands.CmdRunToAddr;
            DebugerActuator.CmdReadPC = Commands.CmdReadPC;
            DebugerActuator.CmdWritePC = Commands.CmdWritePC;
            DebugerActuator.CmdQueryState = Commands.CmdQueryState;
            DebugerActuator.ramReader.CmdWriteRam = Commands.CmdWriteRam;

            DebugerActuator.ProjectPath = DebugProject.ProjectPath;
            DebugerActuator.MachCodes = MachCodes;
            DebugerActuator.MaxRomSize = chip.UserRomSize;
            DebugerActuator.PCAddrL = chip.CurDebugerInfo.ActiveSimulator.PCL;
            DebugerActuator.PCAddrH = chip.CurDebugerInfo.ActiveSimulator.PCH;
            DebugerActuator.CallInsts = chip.CallInsts;
            DebugerActuator.RetInsts = chip.ReturnInsts;

            //编译器生成的符号文件与CCS文件同名
            Symbols.Load(Path.ChangeExtension(ccsFilePath, ".sym"));
            DebugerActuator.Symbols = Symbols;

            // These handlers are removed in ExitDebug; delegate removal matches by target and
            // method, so the new delegate instances created there detach these ones.
            DebugerActuator.OnUpdatePC += new EventHandler<DebugUpdateValueEventArgs>(Debuger_OnUpdatePC);
            DebugerActuator.OnUpdateValue += new EventHandler<EventArgs>(Debuger_OnUpdateValue);
            DebugerActuator.OnProcessorState += new EventHandler<ProcessorStateEventArgs>(chip.DebugerActuator_OnProcessorState);
            DebugerActuator.OnStartDebug();
        }

        /// <summary>
        /// 结束调试会话
        /// </summary>
        public virtual void ExitDebug()
        {
            // Calling ExitDebug with no active session, or a second time, returns here without
            // touching the actuator or raising OnDebugExit.
            if (!Debugging)
            {
                return;
            }
            DebugerActuator.OnExitDebug();
            DebugerActuator.OnUpdatePC -= new EventHandler<DebugUpdateValueEventArgs>(Debuger_OnUpdatePC);
            DebugerActuator.OnUpdateValue -= new EventHandler<EventArgs>(Debuger_OnUpdateValue);
            DebugerActuator.OnProcessorState -= new EventHandler<ProcessorStateEventArgs>(DebugProject.CurChip.DebugerActuator_OnProcessorState);
            Debugging = false;
            if (OnDebugExit != null)
            {
                OnDebugExit(this, new DebugEventArgs());
            }
        }
        #endregion

        #region 执行器事件
        /// <summary>
        /// 通过符号找到PC对应的源文件和行,再通知调试窗口
        /// </summary>
        protected void Debuger_OnUpdatePC(object sender, DebugUpdateValueEventArgs e)
        {
            string filePath;
            int line;
            // When no symbols are loaded or the PC has no source line, the event is still raised,
            // only without FilePath and Line filled in.
            if (Symbols != null && Symbols.GetSourceLine(e.PC, out filePath, out line))
            {
                e.FilePath = filePath;
                e.Line = line;
            }
            if (OnUpdatePcValue != null)
            {
                OnUpdatePcValue(this, e);
            }
        }

        protected void Debuger_OnUpdateValue(object sender, EventArgs e)
        {
            if (OnUpdateValue != null)
            {
                OnUpdateValue(this, e);
            }
        }
        #endregion

        #region 运行控制
        public virtual void Reset()
        {
            DebugerActuator.OnReset();
            //复位后重新下载断点并刷新数据
            MainForm.DoDownloadBreakpoints();
            DebugerActuator.UpdateValues(false);
        }

        public virtual void Run()
        {
            DebugerActuator.OnRun();
        }

        public virtual void StepIn()
        {
            DebugerActuator.OnStepIn();
        }

        public virtual void StepOver()
        {
            DebugerActuator.OnStepOver();
        }

        public virtual void StepOut()
        {
            DebugerActuator.OnStepOut();
        }

        public virtual void RunToLine(string filePath, int line)
        {
            DebugerActuator.OnRunToLine(filePath, line);
        }

        /// <summary>
        /// 源文件断点的地址;没有反汇编调试器,disList不使用
        /// </summary>
        public virtual List<uint> GetBreakpointAddrs(List<Breakpoint> srcList, List<Breakpoint> disList)
        {
            return DebugerActuator.GetBreakpointAddrs(srcList);
        }
        #endregion
    }
}
