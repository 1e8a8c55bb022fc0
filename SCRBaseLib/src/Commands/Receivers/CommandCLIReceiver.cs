/*
 * Handles CLI by reading only the first command line. It applies the pause time and replies with
 * one line per implemented command.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SCRBaseLib.Lorvatec.Commands.Receivers {
    class CommandCLIReceiver : ICommandReceiver {
        public void ExecuteCommand(AbstractCommand command) {

            CommandCLI cmdCLI = (CommandCLI)command;
            if(cmdCLI.CmdLines.Count >= 1) {
                CommandCLILine cmdLine = (CommandCLILine)cmdCLI.CmdLines.ElementAt(0);

                if(cmdLine.ProcOK) {
                    int tempoPausa;
                    // Non-numeric or empty text leaves 0, which keeps the current pause. A
                    // positive value is multiplied by 1000, so "5" sets 5000.
                    int.TryParse( cmdLine.TempoPausa, out tempoPausa);
                    if (tempoPausa > 0)
                        cmdCLI.UpdateTempoPausa(1000 * tempoPausa);
                    List<String> cmds = cmdCLI.GetImplementedCommands();
                    foreach (String cmd in cmds) {
                        cmdLine.ReturnLinesList.Add(new CommandCLIReturnLine(cmdCLI.GetVersaoDoc(), cmd));
                    }
                } else {
                    // A failed line gets a single reply with the base version and an empty command
                    // name.
                    cmdLine.ReturnLinesList.Add(new CommandCLIReturnLine(cmdCLI.GetVersaoBase(), "" ));
                }

            }
        }
    }
}
