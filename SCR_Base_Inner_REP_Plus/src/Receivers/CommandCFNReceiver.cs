/*
 * Reconciles a CFN command's employee lines into one final include or exclude decision per NroPis,
 * then pushes them to the device. First it keeps the latest Sequencial seen per PIS for each
 * operation. Then it compares the two numbers, and for each PIS it keeps the operation with the
 * higher one. Lines whose Sequencial matches no kept value get a status "0" return line. The
 * remaining lines are sent to InnerRepIntf: exclusions first, then inclusions.
 */
using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep;
using SCRBaseLib.Lorvatec.Commands;
using SCRBaseLib.Lorvatec.Logs;
using SCRBaseLib.Lorvatec.Rep;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Receivers
{
    internal class CommandCFNReceiver : ICommandReceiver
    {
        private const string ClassName = nameof(CommandCFNReceiver);

        public void ExecuteCommand(AbstractCommand command)
        {
            var cfn = (CommandCFN)command;
            var rep = (InnerRep)command.UpdatableObject;
            Dictionary<string, string> InclusionSeqDictionary = new Dictionary<string, string>();
            Dictionary<string, string> ExclusionSeqDictionary = new Dictionary<string, string>();

            foreach (var line in cfn.CmdLines)
            {
                CommandCFNLine cfnLine = (CommandCFNLine)line;
                // Only "I" counts as inclusion; any other Operacao value is recorded as exclusion.
                // A later line for the same PIS overwrites the earlier Sequencial, so the last
                // line in CmdLines order wins.
                if (cfnLine.Operacao == "I")
                {
                    if (!InclusionSeqDictionary.ContainsKey(cfnLine.NroPis))
                    {
                        InclusionSeqDictionary.Add(cfnLine.NroPis, cfnLine.Sequencial);
                    }
                    else
                    {
                        InclusionSeqDictionary[cfnLine.NroPis] = cfnLine.Sequencial;
                    }
                }
                else
                {
                    if (!ExclusionSeqDictionary.ContainsKey(cfnLine.NroPis))
                    {
                        ExclusionSeqDictionary.Add(cfnLine.NroPis, cfnLine.Sequencial);
                    }
                    else
                    {
                        ExclusionSeqDictionary[cfnLine.NroPis] = cfnLine.Sequencial;
                    }
                }
            }


            var finalInclusionList = new Dictionary<string, string>();
            var finalExclusionList = new Dictionary<string, string>();

            // Union gives every PIS that has at least one inclusion or exclusion line, each PIS
            // listed once.
            var combinedKeys = InclusionSeqDictionary.Keys.Union(ExclusionSeqDictionary.Keys);

            foreach (var key in combinedKeys)
            {
                // A missing side counts as 0. int.Parse throws if a Sequencial is not an integer,
                // which aborts the whole command.
                int includeIndex = InclusionSeqDictionary.ContainsKey(key) ? int.Parse(InclusionSeqDictionary[key]) : 0;
                int excludeIndex = ExclusionSeqDictionary.ContainsKey(key) ? int.Parse(ExclusionSeqDictionary[key]) : 0;

                // Ties go to inclusion. For example, include "7" and exclude "7" keeps the
                // inclusion, while include "5" and exclude "7" keeps the exclusion "7". If both
                // sides are 0, the PIS is kept in neither list.
                if ((includeIndex > excludeIndex || excludeIndex == includeIndex) && includeIndex > 0)
                    finalInclusionList[key] = InclusionSeqDictionary[key]; // Keep inclusion if it's the higher sequence
                else if (excludeIndex > includeIndex)
                    finalExclusionList[key] = ExclusionSeqDictionary[key]; // Keep exclusion if it's the higher sequence
            }

            // Matching is by Sequencial value against any kept inclusion, not by PIS. GroupBy then
            // keeps a single line per Sequencial, so duplicate sequence numbers produce one device
            // call entry.
            var funcionariosInclusao = cfn.CmdLines
                .OfType<CommandCFNLine>()
                .Where(x => finalInclusionList.Any(f => f.Value == x.Sequencial && x.Operacao == "I"))
                .GroupBy(x => x.Sequencial)
                .Select(g => g.First()) // Get the first command for each unique Sequencial
                .ToList();

            // Only lines with Operacao "E" are picked here, even though other non-"I" values also
            // fed the exclusion dictionary.
            var funcionariosExclusao = cfn.CmdLines
                .OfType<CommandCFNLine>()
                .Where(x => finalExclusionList.Any(f => f.Value == x.Sequencial && x.Operacao == "E"))
                .GroupBy(x => x.Sequencial)
                .Select(g => g.First()) // Get the first command for each unique Sequencial
                .ToList();

            // A line counts as superseded when its Sequencial appears in neither final list. Its
            // only result is this status "0" return line with an empty message.
            var qtdeInvalida = cfn.CmdLines
                .OfType<CommandCFNLine>()
                .Where(x => !finalExclusionList.Any(f => f.Value == x.Sequencial) &&
                            !finalInclusionList.Any(f => f.Value == x.Sequencial))
                .ToList();

            qtdeInvalida?.ForEach(g =>
            {
                g.ReturnLinesList.Add(new CommandCFNReturnLine(
                    g.NroFabricacao,
                    g.Sequencial,
                    "0",
                    ""
                ));
            });

            // Exclusions are sent before inclusions, and an empty list only logs instead of
            // calling the device.
            if (funcionariosExclusao.Count > 0)
            {
                SCRLog.LogInfo(ClassName, $"O serviço vai excluir {funcionariosExclusao.Count} cadastros de colaboradores do REP");
                InnerRepIntf.ExcluiFuncionario(funcionariosExclusao, rep);
            }
            else
            {
                SCRLog.LogInfo(ClassName, $"Não há cadastros de colaboradores para excluir!");
            }

            if (funcionariosInclusao.Count > 0)
            {
                SCRLog.LogInfo(ClassName, $"O serviço vai incluir {funcionariosInclusao.Count} cadastros de colaboradores do REP");
                InnerRepIntf.IncluiFuncionario(funcionariosInclusao, rep);
            }
            else
            {
                SCRLog.LogInfo(ClassName, $"Não há cadastros de colaboradores para incluir!");
            }
        }
    }
}
