/*
 * Applies a CTB command's fingerprint operations to the device returned by GetRepInstance. Lines
 * marked ProcOK are split by Operacao into "I", "E" and "C" lists, and all other lines are
 * ignored. Each non-empty list is sent to InnerRepIntf in a fixed order: exclusion, then
 * inclusion, then copy. An empty list only writes a debug log naming the device serial.
 */
using SCRBaseLib.Lorvatec.Commands;
using System;
using System.Linq;
using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep;
using SCRBaseLib.Lorvatec.Logs;
using SCRBaseLib.Lorvatec.Rep;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Receivers
{
    internal class CommandCTBReceiver : ICommandReceiver
    {
        private const string ClassName = nameof(CommandCTBReceiver);

        public void ExecuteCommand(AbstractCommand command)
        {
            var ctb = (CommandCTB)command;
            // Each list is filtered independently, so a line appears in at most one list, given by
            // its exact Operacao code.
            var inclusionList = ctb.CmdLines.OfType<CommandCTBLine>().Where(x => x.Operacao.Equals("I") && x.ProcOK).ToList();
            var exclusionList = ctb.CmdLines.OfType<CommandCTBLine>().Where(x => x.Operacao.Equals("E") && x.ProcOK).ToList();
            var cpyList = ctb.CmdLines.OfType<CommandCTBLine>().Where(x => x.Operacao.Equals("C") && x.ProcOK).ToList();

            var rep = (InnerRep) ctb.GetRepInstance();

            // Exclusion runs first, so a finger removed and re-sent in the same command is deleted
            // before the new data arrives.
            if (exclusionList != null && exclusionList.Count > 0)
                InnerRepIntf.ExcluirBiometria(exclusionList, rep);
            else
                SCRLog.LogDebug(ClassName, "Não há comando de exclusão de digitais para efetivar no REP - " + rep.NumSerie);

            if (inclusionList != null && inclusionList.Count > 0)
                InnerRepIntf.EnviarBiometria(inclusionList, rep);
            else
                SCRLog.LogDebug(ClassName, "Não há comando de inclusão de digitais para efetivar no REP - " + rep.NumSerie);

            if (cpyList != null && cpyList.Count > 0)
                InnerRepIntf.CopiarBiometria(cpyList, rep);
            else
                SCRLog.LogDebug(ClassName, "Não há comando de cópia de digitais para efetivar no REP - " + rep.NumSerie);
        }
    }
}
