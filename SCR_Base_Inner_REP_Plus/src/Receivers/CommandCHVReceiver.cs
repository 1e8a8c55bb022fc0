/*
 * Sends each line with ProcOK set to InnerRepIntf.EnviaHorarioVerao with the command's InnerRep
 * and records the status and message it returns as one return line.
 */
using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep;
using SCRBaseLib.Lorvatec.Commands;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Receivers
{
    internal class CommandCHVReceiver : ICommandReceiver
    {
        public void ExecuteCommand(AbstractCommand command)
        {
            var chv = (CommandCHV)command;
            foreach (CommandCHVLine line in chv.CmdLines)
            {
                if (line.ProcOK)
                {
                    var rep = (InnerRep)command.UpdatableObject;
                    // Status and Message are read without a check, so a null feedback throws here.
                    var feedback = InnerRepIntf.EnviaHorarioVerao(line, rep);
                    line.ReturnLinesList.Add(new CommandCHVReturnLine(
                        line.NroFabricacao,
                        feedback.Status.ToString(),
                        feedback.Message
                    ));
                }
            }
        }
    }
}
