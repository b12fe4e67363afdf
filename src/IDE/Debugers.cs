/*
 * Adapts two debugger back ends to the IDE's common AbstractDebuger interface. DebugerPicc pairs a
 * service-level actuator with a disassembly debugger. Each execution command goes to one of the
 * two, chosen by the global Program.IsDisassemblyDebuger flag, while breakpoint addresses are
 * collected from both. When debugging starts, the disassembly debugger receives the RAM reader,
 * machine codes, ROM size, PC register addresses and command codes from the current project and
 * chip, then starts and is subscribed to PC, value and processor-state events. DebugerAc0 only
 * installs an assembly actuator and symbol manager.
 */
using System;
using System.Collections.Generic;
using DebugService;
using DebugSymbols;
using System.Xml.Serialization;

namespace IDE
{
    public class DebugerPicc : AbstractDebuger
    {
        /// <summary>
        /// Typed reference to the same object stored in DebugerActuator, so Picc-specific members
        /// such as ramReader can be reached without a cast.
        /// </summary>
        protected DebugService.DebugerPicc piccDebuger;
        public DebugerPicc()
        {
            DisassemblyDebuger = new DebugerDisassembly();
            // The chained assignment makes DebugerActuator and piccDebuger refer to one instance.
            DebugerActuator = piccDebuger = new DebugService.DebugerPicc();
            Symbols = new SymbolManagerPicc();
        }       
        protected override void OnDebugStarting()
        {
            base.OnDebugStarting();
            DisassemblyDebuger.ramReader = piccDebuger.ramReader;
            DisassemblyDebuger.ProjectPath = DebugProject.ProjectPath;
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

            // OnStartDebug is called only after every setting above is assigned, so it starts with
            // the chip's PC addresses, command codes and ROM size in place.
            DisassemblyDebuger.OnStartDebug();

            // Handlers are attached after start-up; ExitDebug detaches only the processor-state
            // handler.
            DisassemblyDebuger.OnUpdatePC += new EventHandler<DebugUpdateValueEventArgs>(Debuger_OnUpdatePC);
            DisassemblyDebuger.OnUpdateValue += new EventHandler<EventArgs>(Debuger_OnUpdateValue);
            DisassemblyDebuger.OnProcessorState += new EventHandler<ProcessorStateEventArgs>(DebugProject.CurChip.DebugerActuator_OnProcessorState);
        }
        public override void ExitDebug()
        {
            // The detach happens only while debugging, which matches the subscription made at
            // start; base.ExitDebug runs either way.
            if (Debugging)
            {
                DisassemblyDebuger.OnExitDebug();
                // A new delegate for the same target and method compares equal, so this removes
                // the handler added in OnDebugStarting.
                DisassemblyDebuger.OnProcessorState -= new EventHandler<ProcessorStateEventArgs>(DebugProject.CurChip.DebugerActuator_OnProcessorState);
            }
            base.ExitDebug();
        }

        public override void Reset() 
        {
            if (Program.IsDisassemblyDebuger)
            {
                DisassemblyDebuger.OnReset();
            }
            else
            {
                DebugerActuator.OnReset();
            }
            // Whichever engine did the reset, breakpoints are downloaded again and the actuator
            // then refreshes values.
            MainForm.DoDownloadBreakpoints();
            DebugerActuator.UpdateValues(false);
        }
        public override void Run() 
        {
            // The flag is read on every call, so changing Program.IsDisassemblyDebuger redirects
            // the next command; the step and run-to-line methods below use the same check.
            if (Program.IsDisassemblyDebuger)
            {
                DisassemblyDebuger.OnRun();
            }
            else
            {
                DebugerActuator.OnRun();
            }
        }


        public override void StepIn()
        {
            if (Program.IsDisassemblyDebuger)
            {
                DisassemblyDebuger.OnStepIn();
            }
            else
            {
                DebugerActuator.OnStepIn();
            }
        }
        public override void StepOver()
        {
            if (Program.IsDisassemblyDebuger)
            {
                DisassemblyDebuger.OnStepOver();
            }
            else
            {
                DebugerActuator.OnStepOver();
            }
        }
        public override void StepOut()
        {
            if (Program.IsDisassemblyDebuger)
            {
                DisassemblyDebuger.OnStepOut();
            }
            else
            {
                DebugerActuator.OnStepOut();
            }
        }
        public override void RunToLine(string filePath, int line) 
        {
            if (Program.IsDisassemblyDebuger)
            {
                DisassemblyDebuger.OnRunToLine(filePath, line);
            }
            else
            {
                DebugerActuator.OnRunToLine(filePath, line);
            }
        }
        /// <summary>
        /// Source breakpoints are resolved by the actuator and disassembly breakpoints by the
        /// disassembly debugger. Source addresses come first, with no duplicate removal: {0x10}
        /// from source plus {0x10, 0x20} from disassembly returns {0x10, 0x10, 0x20}.
        /// </summary>
        public override List<uint> GetBreakpointAddrs(List<Breakpoint> srcList, List<Breakpoint> disList) 
        {        
            List<uint> addrs = DebugerActuator.GetBreakpointAddrs(srcList);
            addrs.AddRange(DisassemblyDebuger.GetBreakpointAddrs(disList));
            return addrs;            
        }
    }


    /// <summary>
    /// Overrides no commands, so all behaviour is inherited from AbstractDebuger.
    /// </summary>
    public class DebugerAc0 : AbstractDebuger
    {
        public DebugerAc0()
        {
            DebugerActuator = new DebugService.DebugerAsm();
            Symbols = new SymbolManagerAsm();
        }

    }
}
