/*
 * Each line with ProcOK set is passed to InnerRepIntf.EnviarSenhas with the command's InnerRep,
 * and the result becomes one return line.
 */
using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep;
using SCRBaseLib.Lorvatec.Commands;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Receivers
{
    internal class CommandCSPReceiver : ICommandReceiver
    {
        public void ExecuteCommand(AbstractCommand command)
        {
            var csp = (CommandCSP) command;

            foreach (CommandCSPLine line in csp.CmdLines)
            {
                if (line.ProcOK)
                {
                    var rep = (InnerRep) command.UpdatableObject;
                    var feedback = InnerRepIntf.EnviarSenhas(line, rep);
                    // The numeric status is turned into text for the return line.
                    line.ReturnLinesList.Add(new CommandCSPReturnLine(line.NroFabricacao, feedback.Status.ToString(), feedback.Message));
                }
            }
        }
    }
}
