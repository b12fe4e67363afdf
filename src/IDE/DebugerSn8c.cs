/*
 * Completes the abstract debugger with a protocol actuator and a disassembly debugger that
 * receives every run, step and reset request. The constructor creates the actuator, the symbol
 * manager and the disassembly debugger. OnDebugStarting then copies project, chip and simulator
 * data and the shared command descriptors into the disassembly debugger, starts it and subscribes
 * to its events.
 */
using System;
using DebugService;
using DebugSymbols;
using System.Collections.Generic;
namespace IDE
{
    public class DebugerSn8c : AbstractDebuger
    {
        protected DebugService.DebugerSn8c sn8cDebuger;

        public DebugerSn8c() : base()
        {
            // One actuator instance is stored both as the base DebugerActuator and in sn8cDebuger,
            // so the ramReader and ReadDataCommandList later copied into the disassembly debugger
            // come from the same object.
            DebugerActuator = sn8cDebuger = new DebugService.DebugerSn8c();
            Symbols = new SymbolManagerSn8c();
            DisassemblyDebuger = new DebugerDisassemblySn8c();
        }

        protected override void OnDebugStarting()
        {
            base.OnDebugStarting();

            DisassemblyDebuger.ramReader = sn8cDebuger.ramReader;
            DisassemblyDebuger.ProjectPath = this.DebugProject.ProjectPath;
            DisassemblyDebuger.MachCodes = MachCodes;
            DisassemblyDebuger.MaxRomSize = DebugProject.CurChip.UserRomSize;
            DisassemblyDebuger.PCAddrL = DebugProject.CurChip.CurDebugerInfo.ActiveSimulator.PCL;
            DisassemblyDebuger.PCAddrH = DebugProject.CurChip.CurDebugerInfo.ActiveSimulator.PCH;
            DisassemblyDebuger.CmdReset = Commands.CmdReset;
            DisassemblyDebuger.CmdRun = Commands.CmdRun;
            DisassemblyDebuger.CmdStep = Commands.CmdStep;
            DisassemblyDebuger.CmdAckNG = Commands.CmdAckNG;
            DisassemblyDebuger.CmdAckOK = Commands.CmdAckOK;
            DisassemblyDebuger.CmdPause = Commands.CmdPause;
            DisassemblyDebuger.CmdRunToAddr = Commands.CmdRunToAddr;
            DisassemblyDebuger.CmdReadPC = Commands.CmdReadPC;
            DisassemblyDebuger.CmdWritePC = Commands.CmdWritePC;
            DisassemblyDebuger.CmdQueryState = Commands.CmdQueryState;
            DisassemblyDebuger.ReadDataCommandList = DebugerActuator.ReadDataCommandList;
            DisassemblyDebuger.CallInsts = DebugProject.CurChip.CallInsts;
            DisassemblyDebuger.RetInsts = DebugProject.CurChip.ReturnInsts;
            // OnStartDebug runs only after every property above is set, and the three handlers are
            // attached after it returns, so none of them sees events raised during start-up.
            DisassemblyDebuger.OnStartDebug();

            DisassemblyDebuger.OnUpdatePC += new EventHandler<DebugUpdateValueEventArgs>(Debuger_OnUpdatePC);
            DisassemblyDebuger.OnUpdateValue += new EventHandler<EventArgs>(Debuger_OnUpdateValue);
            DisassemblyDebuger.OnProcessorState += new EventHandler<ProcessorStateEventArgs>(DebugProject.CurChip.DebugerActuator_OnProcessorState);
        }

        public override void ExitDebug()
        {
            // The disassembly debugger is stopped and the handler detached only while debugging,
            // but base.ExitDebug always runs. Removing the handler with a new delegate works
            // because delegate equality compares the target and the method.
            if (this.Debugging == true)
            {
                DisassemblyDebuger.OnExitDebug();
                DisassemblyDebuger.OnProcessorState -= new EventHandler<ProcessorStateEventArgs>(DebugProject.CurChip.DebugerActuator_OnProcessorState);
            }
            base.ExitDebug();
        }

        public override void Reset()
        {
            DisassemblyDebuger.OnReset();
        }

        public override void Run()
        {
            DisassemblyDebuger.OnRun();
        }

        public override void StepIn()
        {
            DisassemblyDebuger.OnStepIn();
        }

        public override void StepOver()
        {
            DisassemblyDebuger.OnStepOver();
        }

        public override void StepOut()
        {
            DisassemblyDebuger.OnStepOut();
        }

        public override void RunToLine(string filePath, int line)
        {
            DisassemblyDebuger.OnRunToLine(filePath, line);
        }

        public override List<uint> GetBreakpointAddrs(List<Breakpoint> srcList, List<Breakpoint> disList)
        {
            // Source breakpoints are resolved by the actuator and disassembly ones by the
            // disassembly debugger, then concatenated without removing duplicates: {0x10} and
            // {0x10, 0x20} give {0x10, 0x10, 0x20}.
            List<uint> addrs = DebugerActuator.GetBreakpointAddrs(srcList);
            addrs.AddRange(DisassemblyDebuger.GetBreakpointAddrs(disList));
            return addrs;
        }
    }
}
