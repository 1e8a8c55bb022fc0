using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep;
using SCRBaseLib.Lorvatec.Commands;
using StatusType = SCRBaseLib.Lorvatec.Commands.CommandStatus;
using SCRBaseLib.Lorvatec.Logs;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Receivers
{
    internal class CommandCCMReceiver : ICommandReceiver
    {
        /// <summary>
        /// Collects punches for every line with ProcOK set. The lines returned are appended in the
        /// order the interface yields them.
        /// </summary>
        public void ExecuteCommand(AbstractCommand command)
        {
            var cmc = (CommandCCM)command;
            // The clock instance comes from the command itself and is shared by every line.
            var irin = (InnerRep)command.UpdatableObject;
            foreach (CommandCCMLine line in cmc.CmdLines)
            {
                if (line.ProcOK)
                {
                    line.ReturnLinesList.AddRange(InnerRepIntf.ColetaMarcacoes(line, irin));
                }
            }
        }
    }
}
