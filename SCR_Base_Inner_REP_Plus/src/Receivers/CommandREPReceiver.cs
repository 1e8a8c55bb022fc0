/*
 * Maintains the shared dictionary of InnerRep devices for a REP command, keyed by NroFabricacao.
 * It updates devices that are already present, adds new ones, and tests the connection of those
 * present. Each step only processes lines still marked ProcOK. A step that rejects a line sets
 * ProcOK to false, adds an ERROR return line, and so later steps skip it. Devices with an invalid
 * key or a failed connection test are removed from the dictionary.
 */
using SCRBaseLib.Lorvatec.Commands;
using SCRBaseLib.Lorvatec.Commands.Receivers;
using SCRBaseLib.Lorvatec.Rep;
using System.Collections.Generic;
using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep;
using SCRBaseLib.Lorvatec.Logs;
using StatusType = SCRBaseLib.Lorvatec.Commands.CommandStatus;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Receivers
{
    internal class CommandREPReceiver : AbstractCommandREPReceiver
    {
        /// <summary>
        /// Taken from InnerRep.DefaultCommunicationKey and not reassigned here. Update and add both
        /// require it to be exactly 16 characters.
        /// </summary>
        private string communicationKey = InnerRep.DefaultCommunicationKey; 

        /// <summary>
        /// Only touches lines whose device is already in the dictionary. It reconfigures that
        /// InnerRep in place with the line's CPFResp, address, port and the key.
        /// </summary>
        protected override void UpdateRepsInDictionary()
        {
            Dictionary<string, IRep> repDictionary = Cmd.GetUpdatableRepDictionary();

            foreach (CommandREPLine line in Cmd.CmdLines)
            {
                if (line.ProcOK)
                {
                    IRep irep;

                    if (repDictionary.TryGetValue(line.NroFabricacao, out irep))
                    {
                        // An invalid key drops the existing device from the dictionary, so later
                        // steps will not find it. The line is marked failed with the message "A
                        // chave encontrada é inválida".
                        if (communicationKey.Length != 16)
                        {
                            line.ProcOK = false;
                            line.ReturnLinesList.Add(new CommandREPReturnLine(line.NroFabricacao, ((int)StatusType.ERROR).ToString(), "A chave encontrada é inválida", "", "", "", ""));
                            repDictionary.Remove(line.NroFabricacao);
                            SCRLog.LogWarn(GetType().Name, string.Format("{0} Removido do dicionário de REPs por chave inválida durante UPDATE!",
                                line.NroFabricacao));
                            
                            continue;
                        }

                        ((InnerRep)irep).Update(line.CPFResp, line.EnderecoComunic, line.PortaComunic, communicationKey);
                        
                        SCRLog.LogDebug(GetType().Name, string.Format("{0} Atualizado no dicionário com sucesso. (CpfResp <- {1} | IP <- {2} | Porta <- {3}",
                            line.NroFabricacao, line.CPFResp, line.EnderecoComunic, line.PortaComunic));
                    }
                }
            }
        }

        /// <summary>
        /// Only creates devices for serial numbers not yet in the dictionary. If two lines share a
        /// NroFabricacao, the first adds the device and the second is skipped by ContainsKey.
        /// </summary>
        protected override void AddNewRepsToDictionary()
        {
            Dictionary<string, IRep> repDictionary = Cmd.GetUpdatableRepDictionary();

            foreach (CommandREPLine line in Cmd.CmdLines)
            {
                if (line.ProcOK)
                {
                    if (!repDictionary.ContainsKey(line.NroFabricacao))
                    {
                        // Nothing is removed here because the device was never added; the line is
                        // only marked failed.
                        if (communicationKey.Length != 16)
                        {
                            line.ProcOK = false;
                            line.ReturnLinesList.Add(new CommandREPReturnLine(line.NroFabricacao, ((int)StatusType.ERROR).ToString(), "A chave encontrada é inválida", "", "", "", ""));
                            SCRLog.LogWarn(GetType().Name, string.Format("{0} Não adicionado no dicionário de REPs por chave inválida durante ADD!",
                                line.NroFabricacao));

                            continue;
                        }

                        repDictionary.Add(line.NroFabricacao, new Rep.InnerRep(line.NroFabricacao, line.CPFResp,
                            line.EnderecoComunic, line.PortaComunic, communicationKey));

                        SCRLog.LogDebug(GetType().Name, string.Format("{0} Adicionado ao dicionário com sucesso. (CpfResp <- {1} | IP <- {2} | Porta <- {3})",
                            line.NroFabricacao, line.CPFResp, line.EnderecoComunic, line.PortaComunic));
                    }
                }
            }
        }

        /// <summary>
        /// For each ProcOK line whose device is in the dictionary, the connection is tried. The
        /// line receives a return line with the feedback status and message plus the device's
        /// biometry type, firmware, printer status and paper quantity.
        /// </summary>
        protected override void TestRepConnection()
        {
            Dictionary<string, IRep> repDictionary = Cmd.GetUpdatableRepDictionary();

            foreach (CommandREPLine line in Cmd.CmdLines)
            {
                if (line.ProcOK)
                {
                    if (repDictionary.TryGetValue(line.NroFabricacao, out IRep irep)) // Buscar REP por nro de fabricação
                    {
                        var rep = (InnerRep) irep;
                        var feedback = InnerRepIntf.TryTheConnection(rep, true);
                        line.ReturnLinesList.Add(new CommandREPReturnLine(line.NroFabricacao, feedback.Status.ToString(), feedback.Message,
                            rep.TipoBiometria, rep.VersaoFW, rep.StatusImpressora, rep.QuantidadePapel));

                        // Feedback.Status is compared with the integer value of
                        // CommandStatus.ERROR; on a match the device is removed from the
                        // dictionary.
                        if (feedback.Status == ((int)StatusType.ERROR))
                        {
                            repDictionary.Remove(line.NroFabricacao);
                            SCRLog.LogWarn(GetType().Name,
                                string.Format("{0} Removido do dicionário por erro ao testar conexão. Message: {1}", line.NroFabricacao, feedback.Message));
                        }
                    }
                }
            }
        }

    }
}
