// Stands in for the run-control part of the outside DebugService library: the common base of the source-level
// debugger (DebugerAsm) and the disassembly debugger. It reaches the emulator only through the UsbCommands the IDE hands it.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DebugSymbols;

namespace DebugService
{
    public class DebugerBase
    {
        private const int POLL_INTERVAL = 100;      // 运行时查询状态的间隔 (ms)

        #region 命令
        public UsbCommand CmdReset { get; set; }
        public UsbCommand CmdRun { get; set; }
        public UsbCommand CmdStep { get; set; }
        public UsbCommand CmdAckNG { get; set; }
        public UsbCommand CmdAckOK { get; set; }
        public UsbCommand CmdPause { get; set; }
        public UsbCommand CmdRunToAddr { get; set; }
        public UsbCommand CmdReadPC { get; set; }
        public UsbCommand CmdWritePC { get; set; }
        public UsbCommand CmdQueryState { get; set; }
        public List<UsbCommand> ReadDataCommandList { get; set; }   // 每次停下后读取的数据命令
        #endregion

        #region 调试数据
        public RamReader ramReader { get; set; }
        public byte[] MachCodes { get; set; }       // 下载的代码, 字 i = MachCodes[2i] | MachCodes[2i+1] << 8
        public int MaxRomSize { get; set; }
        public uint PCAddrL { get; set; }
        public uint PCAddrH { get; set; }
        public string ProjectPath { get; set; }
        public List<InstItem> CallInsts { get; set; }
        public List<InstItem> RetInsts { get; set; }
        public bool Running { get; private set; }
        #endregion

        public event EventHandler<DebugUpdateValueEventArgs> OnUpdatePC;
        public event EventHandler<EventArgs> OnUpdateValue;
        public event EventHandler<ProcessorStateEventArgs> OnProcessorState;

        private Timer pollTimer;

        public DebugerBase()
        {
            ramReader = new RamReader();
            ReadDataCommandList = new List<UsbCommand>();
            CallInsts = new List<InstItem>();
            RetInsts = new List<InstItem>();
        }

        #region 调试控制
        public void OnStartDebug()
        {
            StopPolling();
            CmdReset.SendForAck();
            UpdateValues(true);
        }

        public void OnExitDebug()
        {
            StopPolling();
            CmdPause.SendForAck();
        }

        public void OnReset()
        {
            bool wasRunning = Running;
            StopPolling();
            CmdReset.SendForAck();
            UpdateValues(true);
            if (wasRunning)
            {
                RaiseProcessorState(false);
            }
        }

        public void OnRun()
        {
            CmdRun.SendForAck();
            Running = true;
            RaiseProcessorState(true);
            if (pollTimer == null)
            {
                pollTimer = new Timer();
                pollTimer.Interval = POLL_INTERVAL;
                pollTimer.Tick += new EventHandler(pollTimer_Tick);
            }
            pollTimer.Start();
        }

        public void OnStepIn()
        {
            CmdStep.SendForAck();
            UpdateValues(true);
        }

        /// <summary>
        /// PC 处是调用指令时运行到下一条, 否则单步
        /// </summary>
        public void OnStepOver()
        {
            uint pc = ReadPC();
            if (MatchInst(GetCodeWord(pc), CallInsts))
            {
                RunToAddr(pc + 1);
            }
            else
            {
                CmdStep.SendForAck();
            }
            UpdateValues(true);
        }

        /// <summary>
        /// 单步直到 PC 处是返回指令, 再单步一次
        /// </summary>
        public void OnStepOut()
        {
            int maxSteps = MaxRomSize > 0 ? MaxRomSize : GetCodeWordCount();
            for (int i = 0; i < maxSteps; i++)
            {
                bool isReturn = MatchInst(GetCodeWord(ReadPC()), RetInsts);
                CmdStep.SendForAck();
                if (isReturn)
                {
                    break;
                }
            }
            UpdateValues(true);
        }

        public void OnRunToLine(string filePath, int line)
        {
            uint addr;
            if (!GetLineAddress(filePath, line, out addr))
            {
                throw new Exception(string.Format("第{0}行没有可执行的代码", line));
            }
            RunToAddr(addr);
            UpdateValues(true);
        }

        /// <summary>
        /// 读取 PC 和所有数据, 填入 ramReader; raiseEvent 时通知 OnUpdatePC, OnUpdateValue
        /// </summary>
        public void UpdateValues(bool raiseEvent)
        {
            uint pc = ReadPC();
            foreach (UsbCommand cmd in ReadDataCommandList)
            {
                cmd.SendForData();
                ramReader.Fill(cmd);
            }
            if (!raiseEvent)
            {
                return;
            }
            DebugUpdateValueEventArgs e = new DebugUpdateValueEventArgs();
            e.PC = pc;
            ResolvePC(e);
            if (OnUpdatePC != null)
            {
                OnUpdatePC(this, e);
            }
            if (OnUpdateValue != null)
            {
                OnUpdateValue(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 断点 -> 代码地址 (没有代码的行被跳过)
        /// </summary>
        public List<uint> GetBreakpointAddrs(List<Breakpoint> list)
        {
            List<uint> addrs = new List<uint>();
            if (list == null)
            {
                return addrs;
            }
            foreach (Breakpoint bp in list)
            {
                uint addr;
                if (GetLineAddress(bp.FilePath, bp.Line, out addr))
                {
                    addrs.Add(addr);
                }
            }
            return addrs;
        }

        /// <summary>
        /// 运行时查询仿真器状态, 停下后读取数据并通知
        /// </summary>
        public void PollState()
        {
            CmdQueryState.SendForAck();
            if (Running && CmdQueryState.ReadBuf[5] == 1)
            {
                StopPolling();
                UpdateValues(true);
                RaiseProcessorState(false);
            }
        }
        #endregion

        #region 子类实现
        /// <summary>
        /// 源文件行 -> 代码地址
        /// </summary>
        protected virtual bool GetLineAddress(string filePath, int line, out uint addr)
        {
            addr = 0;
            return false;
        }

        /// <summary>
        /// 填写 PC 对应的源文件和行
        /// </summary>
        protected virtual void ResolvePC(DebugUpdateValueEventArgs e)
        {
        }
        #endregion

        #region 内部
        private void pollTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                PollState();
            }
            catch (Exception ex)
            {
                StopPolling();
                RaiseProcessorState(false);
                MessageBox.Show(ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void StopPolling()
        {
            if (pollTimer != null)
            {
                pollTimer.Stop();
            }
            Running = false;
        }

        private void RaiseProcessorState(bool running)
        {
            if (OnProcessorState != null)
            {
                ProcessorStateEventArgs e = new ProcessorStateEventArgs();
                e.Running = running;
                OnProcessorState(this, e);
            }
        }

        private uint ReadPC()
        {
            CmdReadPC.SendForAck();
            return (uint)(CmdReadPC.ReadBuf[5] | (CmdReadPC.ReadBuf[6] << 8));
        }

        private void RunToAddr(uint addr)
        {
            CmdRunToAddr.Dat[0] = (byte)addr;
            CmdRunToAddr.Dat[1] = (byte)(addr >> 8);
            CmdRunToAddr.SendForAck();
        }

        private static bool MatchInst(int word, List<InstItem> insts)
        {
            if (word < 0 || insts == null)
            {
                return false;
            }
            foreach (InstItem inst in insts)
            {
                if (inst.Match(word))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 代码字, 超出代码范围时为 -1
        /// </summary>
        protected int GetCodeWord(uint addr)
        {
            if (MachCodes == null || addr * 2 + 1 >= MachCodes.Length)
            {
                return -1;
            }
            return MachCodes[addr * 2] | (MachCodes[addr * 2 + 1] << 8);
        }

        /// <summary>
        /// 到最后一个非擦除字 (0xFFFF, 0x3FFF) 为止的代码字数
        /// </summary>
        protected int GetCodeWordCount()
        {
            if (MachCodes == null)
            {
                return 0;
            }
            int count = MachCodes.Length / 2;
            while (count > 0)
            {
                int word = GetCodeWord((uint)(count - 1));
                if (word != 0xFFFF && word != 0x3FFF)
                {
                    break;
                }
                count--;
            }
            return count;
        }
        #endregion
    }
}
