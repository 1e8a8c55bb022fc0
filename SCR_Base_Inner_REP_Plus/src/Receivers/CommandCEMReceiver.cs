using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep;
using SCRBaseLib.Lorvatec.Commands;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Receivers
{
    internal class CommandCEMReceiver : ICommandReceiver
    {
        /// <summary>
        /// O receiver é responsável por executar o comando subjacente
        /// ao receber os valores da requisição.
        /// </summary>
        public void ExecuteCommand(AbstractCommand command)
        {
            var cem = (CommandCEM)command;
            foreach (CommandCEMLine line in cem.CmdLines)
            {
                if (line.ProcOK)
                {
                    var rep = (InnerRep)command.UpdatableObject;
                    // Status and Message are read directly, so the feedback must not be null. One
                    // return line is written per processed line.
                    var feedback = InnerRepIntf.EnviaEmpregador(line, rep);
                    line.ReturnLinesList.Add(new CommandCEMReturnLine(line.NroFabricacao, feedback.Status.ToString(), feedback.Message));
                }
            }
        }
    }
}
