/*
 * Runs a CCM command against one InnerRep: each line still marked ProcOK gets the records
 * collected from the device appended to its return lines.
 */
using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep;
using SCRBaseLib.Lorvatec.Commands;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Receivers
{
    internal class CommandCCMReceiver : ICommandReceiver
    {
        public void ExecuteCommand(AbstractCommand command)
        {
            var ccm = (CommandCCM)command;
            var rep = (InnerRep)command.UpdatableObject;
            foreach (CommandCCMLine line in ccm.CmdLines)
            {
                if (line.ProcOK)
                {
                    // Lines whose ProcOK is false are skipped, so they end with no returned
                    // records from this receiver.
                    line.ReturnLinesList.AddRange(InnerRepIntf.ColetaMarcacoes(line, rep));
                }
            }
        }
    }
}
