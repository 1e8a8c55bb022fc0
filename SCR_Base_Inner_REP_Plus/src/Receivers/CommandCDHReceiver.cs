/*
 * For each line with ProcOK set, passes the line and the command's InnerRep to
 * InnerRepIntf.EnviaDataHora and stores its numeric status, as text, and its message in one return
 * line keyed by NroFabricacao.
 */
using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep;
using SCRBaseLib.Lorvatec.Commands;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Receivers
{
    internal class CommandCDHReceiver : ICommandReceiver
    {
        public void ExecuteCommand(AbstractCommand command)
        {
            var cdh = (CommandCDH)command;
            foreach (CommandCDHLine line in cdh.CmdLines)
            {
                // Lines with ProcOK cleared are not sent and get no return line.
                if (line.ProcOK)
                {
                    // UpdatableObject must be an InnerRep, or this cast throws on the first
                    // processed line.
                    var rep = (InnerRep) command.UpdatableObject;
                    // The feedback is dereferenced without a check, so EnviaDataHora must never
                    // return null here.
                    var feedback = InnerRepIntf.EnviaDataHora(line, rep);
                    line.ReturnLinesList.Add(new CommandCDHReturnLine(line.NroFabricacao, feedback.Status.ToString(), feedback.Message));
                }
            }
        }
    }
}
