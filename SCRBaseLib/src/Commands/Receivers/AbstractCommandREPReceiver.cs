/*
 * Applies a REP command to the manager's rep dictionary. It first drops devices the file no longer
 * lists, then lets subclasses update, add and test the rest, in that order, so the later steps see
 * only the listed devices.
 */
using log4net;
using SCRBaseLib.Lorvatec.Rep;
using System;
using System.Collections.Generic;

namespace SCRBaseLib.Lorvatec.Commands.Receivers {
    public abstract class AbstractCommandREPReceiver : ICommandReceiver {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
       
        public CommandREP Cmd { get; set; }

        public void ExecuteCommand(AbstractCommand command) {

            // Throws InvalidCastException for any command other than CommandREP.
            this.Cmd = (CommandREP)command;

            RemoveNotListedReps();

            UpdateRepsInDictionary();
            AddNewRepsToDictionary();
            TestRepConnection();
        }

        /// <summary>
        /// Keys are gathered first and removed afterwards, because removing from a Dictionary while
        /// enumerating its Keys throws. Only ProcOK lines count: if the dictionary holds A and B,
        /// and the file lists A plus a failed line for B, then B is removed.
        /// </summary>
        private void RemoveNotListedReps() {
            var repDictionary = Cmd.GetUpdatableRepDictionary();
            List<string> repsNotListed = new List<string>();
            foreach (string repKey in repDictionary.Keys) {
                Boolean inList = false;
                foreach(CommandREPLine cmdLine in Cmd.CmdLines) {
                    if(cmdLine.ProcOK) {
                        if(cmdLine.NroFabricacao.Equals(repKey)) {
                            inList = true;
                            break;
                        }
                    }
                }
                if(!inList)
                    repsNotListed.Add(repKey);
            }

            foreach(string repKey in repsNotListed) {
                repDictionary.Remove(repKey);
                log.Info($"{repKey} Removido do dicionário de REPs");
            }
        }

        protected abstract void UpdateRepsInDictionary();

        protected abstract void AddNewRepsToDictionary();

        protected abstract void TestRepConnection();

    }
}
