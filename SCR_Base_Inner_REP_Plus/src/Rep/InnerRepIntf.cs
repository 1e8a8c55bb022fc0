/*
 * Drives an REP device through two vendor SDK objects. One comes from GetSDKV5Instance, is used
 * when the firmware's first digit is 5 or more, and identifies people by CPF. The other comes from
 * GetSDKInstance and identifies them by PIS. When TryTheConnection connects, it fills
 * rep.VersaoFW, rep.DeviceVersion and rep.ModeloBiometricoSDK, and the other methods branch on
 * those fields to pick the SDK, the person key and the biometric calls. Most commands initialize
 * an SDK list, add one item per command line, send the list, then read results back by position
 * and match each to a line by CPF, PIS or employee code. Per-line feedback goes into a dictionary
 * that keeps the first entry for a line, and each entry finally becomes a return line through
 * Util. Punch collection walks NSRs one at a time and keeps its progress in fields of the rep
 * object between calls.
 */
using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Enumerators;
using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Utils;
using SCRBaseLib.Lorvatec.Commands;
using SCRBaseLib.Lorvatec.Logs;
using Sdk_Inner_Rep;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Threading;
using System.Reflection;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    /// <summary>
    /// Holds only static members and no instance state; every call receives the InnerRep it works
    /// on, and the SDK-bound methods fetch their SDK object from DefaultRepManager on each call.
    /// </summary>
    class InnerRepIntf
    {
        /// <summary>
        /// Full type name, used as the log category by most log calls below; some calls use a
        /// command-specific text such as a "CCM ..." prefix or "REP ERROR" instead.
        /// </summary>
        public static readonly string ClassName = typeof(InnerRepIntf).FullName;

        /// <summary>
        /// Faz as tentativas de conexão com o REP
        /// </summary>
        /// <param name="rep"></param>
        /// <returns></returns>
        public static IntfFeedback TryTheConnection(InnerRep rep, bool cmdREP)
        {
            // Asks the REP for its information up to the configured number of attempts. When the
            // serial numbers match, it copies firmware, biometric model, device status and paper
            // state onto the rep object. Status 1 means failure. Any exception inside becomes a
            // status 1 feedback carrying the exception text, so callers receive a feedback rather
            // than an exception.
            try
            {
                SCRLog.LogInfo(ClassName, "TryTheConnection - Tentando conectar com o REP " + rep.NumSerie + ".");

                if (rep == null)
                {
                    return DefaultRepManager.GetErrorFeedback();
                }

                // The SDK object is fetched before the cmdREP check, so it is requested even for
                // commands that then skip the connection test.
                InnerRepPlusSDK sdk = DefaultRepManager.GetSDKInstance(rep);

                IntfFeedback feedback = new IntfFeedback();

                // Non-REP commands return status 0 at once: the device is not contacted and none
                // of the rep fields are refreshed.
                if (!cmdREP)
                {
                    SCRLog.LogDebug(ClassName, "TryTheConnection - " + rep.NumSerie + ": Ignorando validação para comando que não é do tipo REP!");
                    feedback.Status = 0;
                    return feedback;
                }

                // Both values come from configuration. With 3 attempts and 1000 ms, the worst case
                // sleeps about 3 seconds plus the time of the SDK calls. If attempts is 0 or less
                // the loop is skipped and repId stays null, so the serial comparison below, if
                // reached, fails.
                int attempts       = Util.GetTentativasDeConexao();
                int intervalBtwnTs = Util.GetTempoEntreTentativas();
                // Kept outside the loop because the values read on the last attempt are used after
                // it.
                string repId       = null;
                string repFirmware = null;

                // Verifica se a conexão com o rep é valida, fazendo
                // o número de tentativas configurado
                for (int i = 1; i <= attempts; i++)
                {
                    // Serial and firmware are read on every attempt, whatever the request
                    // returned, so the values from the last attempt are the ones checked after the
                    // loop.
                    int retRep = sdk.SolicitarInformacoesRep();
                    repId = sdk.LerNumSerieRep();
                    repFirmware = sdk.LerVersaoFirmware();

                    // An ERRO return still counts as a connection when the device reported the
                    // expected serial and a non-empty firmware. Example: retRep is ERRO, repId
                    // "A1" equals rep.NumSerie "A1" and repFirmware "5.2" is present, so the
                    // attempt is taken as SUCESSO and the loop stops.
                    if ((retRep == (int)RetSolicitarInformacoesRepEnum.SUCESSO) || (retRep == (int)RetSolicitarInformacoesRepEnum.ERRO && rep.NumSerie.Equals(repId) && !string.IsNullOrEmpty(repFirmware)))
                    {
                        SCRLog.LogDebug("TryTheConnection - REP " + rep.NumSerie, "REP Info" + ": Num. Série: " + repId + ", Versão FW: " + repFirmware + ", Modelo Bio: " + sdk.LerModeloBiometrico() + ", Status REP: " + sdk.LerStatusRep());
                        // The feedback is built from the SUCESSO code rather than from retRep, so
                        // an ERRO return accepted by the rule above is reported as success.
                        feedback = RetSolicitarInformacoesRep.GetFeedback((int)RetSolicitarInformacoesRepEnum.SUCESSO);
                        break;
                    }

                    // Overwritten on each failed attempt, so after the loop it describes the last
                    // attempt only.
                    feedback = RetSolicitarInformacoesRep.GetFeedback(retRep);

                    SCRLog.LogInfo("TryTheConnection - REP " + rep.NumSerie, string.Format("Aguardando {0} milisegundos para nova tentativa {1}, o status atual é {2}.", intervalBtwnTs, i, feedback.Status));

                    // The pause also follows the last failed attempt, before the loop ends.
                    Thread.Sleep(intervalBtwnTs);
                }

                // Se não conseguiu conectar, retorna a falha
                if (feedback.Status == 1)
                {
                    // Only status 1 stops here. Any other status from the last attempt falls
                    // through to the serial check and, if the serial matches, is what the method
                    // returns.
                    return feedback;
                }

                // repId holds the serial read on the last attempt; when the SDK gave null, Equals
                // returns false and the mismatch branch answers.
                if (rep.NumSerie.Equals(repId))
                {
                    // The initial value is replaced by the paper request feedback before it is
                    // ever read.
                    IntfFeedback paperFeedback = new IntfFeedback();

                    // The model text is stored first because the switch below derives
                    // TipoBiometria from it.
                    rep.ModeloBiometricoSDK = sdk.LerModeloBiometrico();
                    // Reuses the firmware string already read when it is non-empty, and asks the
                    // SDK again only when it was empty or null.
                    rep.VersaoFW = !string.IsNullOrEmpty(repFirmware) ? repFirmware : sdk.LerVersaoFirmware();
                    // Derived from the firmware's first character: "5.03" gives Device671 and
                    // "4.10" gives Device1510. An empty or non-numeric start also gives
                    // Device1510. The inclusion, exclusion and biometric methods branch on this
                    // value.
                    rep.DeviceVersion = ValidateFirmwareVersion(rep.VersaoFW) ? DeviceVersion.Device671 : DeviceVersion.Device1510;
                    rep.StatusREP = sdk.LerStatusRep();

                    // Maps the SDK's model text to TipoBiometria with exact, case-sensitive
                    // matching; any other text, null included, falls to the default and yields
                    // "Error".
                    switch (rep.ModeloBiometricoSDK)
                    {
                        case "Nitgen":
                            rep.TipoBiometria = "Inner";
                            break;
                        case "LC":
                            rep.TipoBiometria = "InnerLC";
                            break;
                        case "LM":
                            rep.TipoBiometria = "InnerLM";
                            break;
                        default:
                            rep.TipoBiometria = "Error";
                            break;
                    }

                    SCRLog.LogInfo("TryTheConnection - REP " + rep.NumSerie, "Modulo Biométrico: " + rep.ModeloBiometricoSDK + ", Biometria do Tipo: " + rep.TipoBiometria + ".");

                    // Verifica o status do papel.
                    paperFeedback = RetSolicitarStatusPapel.GetFeedback(sdk.SolicitarStatusPapel());
                    // The paper state takes two SDK calls: SolicitarStatusPapel asks the device,
                    // and only when that request did not end in status 1 is LerStatusPapel read. A
                    // failed request stores the failure text and a paper quantity of "0".
                    if (paperFeedback.Status == 1)
                    {
                        rep.StatusImpressora = "Falha ao tentar requisitar o status do papel do REP";
                        rep.QuantidadePapel = "0";
                    }
                    else
                    {
                        paperFeedback = RetLerStatusPapel.GetFeedback(sdk.LerStatusPapel());
                        // Statuses of 4 and above are treated as paper present, and the feedback
                        // Message then carries the quantity. Lower statuses put the Message into
                        // StatusImpressora and leave the quantity empty.
                        if (paperFeedback.Status >= 4)
                        {
                            rep.StatusImpressora = "COM_PAPEL";
                            rep.QuantidadePapel = paperFeedback.Message;
                        }
                        else
                        {
                            rep.StatusImpressora = paperFeedback.Message;
                            rep.QuantidadePapel = "";
                        }
                    }

                    SCRLog.LogInfo("TryTheConnection - REP " + rep.NumSerie, "Conectado com sucesso, REP Info" + ": Num. Série: " + repId + ", Versão FW: " + rep.VersaoFW + ", Modelo Bio: " + rep.ModeloBiometricoSDK + ", Status REP: " + rep.StatusREP);

                    // Returns the connection feedback; paper problems are stored only on the rep
                    // and do not change the result.
                    return feedback;
                }
                else
                {
                    // The configured serial differs from the one the device reported, so a status
                    // 1 feedback names both values. Firmware, model, status and paper fields of
                    // the rep are left as they were.
                    IntfFeedback fb = new IntfFeedback();
                    fb.Status = 1;
                    fb.Message = "Número de série cadastrado (" + rep.NumSerie + ") não confere com o qual foi conectado (" + repId + ")";
                    return fb;
                }
            }
            catch (Exception e)
            {
                // Any exception raised inside the try ends here; the stack trace is logged on its
                // own line and the message is appended to the returned text.
                SCRLog.LogError("REP ERROR", "Exceção ao tentar conectar com o relógio!");
                SCRLog.LogError("REP ERROR", e.StackTrace);
                IntfFeedback fb = new IntfFeedback();
                fb.Status = 1;
                fb.Message = "Exceção ao tentar conectar com o relógio! - " + e.Message;
                return fb;
            }
        }

        /// <summary>
        /// Calls, by reflection, a public parameterless method on the given SDK object and returns
        /// its result. null is returned for a null object, an empty name, an unknown name, or a
        /// call that throws. null is also returned by a method that returns void or null, so
        /// callers cannot tell these cases apart.
        /// </summary>
        public static object ExecuteSDKFunction(object sdkObject, string functionName)
        {
            if (sdkObject == null || string.IsNullOrEmpty(functionName))
            {
                SCRLog.LogError(ClassName, "Não será possível executar a função selecionada pois o objeto da SDK ou o nome da função são nulos!");
                return null;
            }

            Type objectType = sdkObject.GetType();
            // Type.GetMethod(string) searches public instance and static methods by exact,
            // case-sensitive name.
            MethodInfo method = objectType.GetMethod(functionName);

            if (method != null)
            {
                try
                {
                    // The empty argument array means only parameterless methods can succeed; a
                    // method with parameters makes Invoke throw, and the catch turns that into
                    // null. An exception raised inside the called method arrives wrapped in
                    // TargetInvocationException, so the logged message is the wrapper's.
                    object returnValue = method.Invoke(sdkObject, new object[] { });
                    return returnValue;
                }
                catch (Exception exception)
                {
                    SCRLog.LogError(ClassName, "Erro ao executar a função " + functionName + ": " + exception.Message);
                    return null;
                }
            }
            else
            {
                SCRLog.LogError(ClassName, "Método " + functionName + " não encontrado no objeto da SDK.");
                return null;
            }
        }

        /// <summary>
        /// Inclui o funcionario no relogio
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="rep"></param>
        /// <param name="line"></param>
        public static void IncluiFuncionario(List<CommandCFNLine> lines, InnerRep rep)
        {
            // Sends employee lines to the REP and records one feedback per line. On a 671 device
            // lines are keyed by CPF and sent through the V5 SDK; otherwise they are keyed by PIS
            // through the older SDK. Each branch adds lines to the SDK list, sends it, reads one
            // result per position and matches it back to a line. Lines that were sent but never
            // matched get a timeout feedback. Lines with no stored feedback get no return line at
            // the end.
            SCRLog.LogDebug(ClassName, "CFN - Início do processo de inclusão de funcionário.");

            // Starts as a generic error and is replaced by each SDK result below.
            IntfFeedback fb = new IntfFeedback { Status = 1, Message = "Erro genérico - Ocorreu um erro ao tentar incluir o funcionário" };
            // Keyed by the command line object. AddIfNotExists keeps the first feedback stored for
            // a line, so an earlier refusal wins over any later result or timeout for the same
            // line.
            var linesDescriptions = new Dictionary<CommandCFNLine, IntfFeedback>();

            // The branch follows rep.DeviceVersion as set by TryTheConnection, not the firmware
            // text itself.
            if (rep.DeviceVersion == DeviceVersion.Device671)
            {
                // The SDK list is initialized before anything is added to it; the positions read
                // back later refer to this list.
                InnerRepPlus_V5 sdkv5 = DefaultRepManager.GetSDKV5Instance(rep);
                // Primeiro inicializa a lista
                sdkv5.InicializarListaFuncionarios();

                #region IncluirFuncionario do 671
                // Caso algum empregado não possua CPF ele será descartado com erro
                var currentsDiscarded = lines.Where(line => string.IsNullOrWhiteSpace(line.Cpf)).ToList();

                // Lines with a blank or whitespace CPF get status 9 and are never sent, because
                // the V5 inclusion call receives the CPF as the person's key.
                foreach (var line in currentsDiscarded)
                {
                    var message = "O colaborador " + line.CodFuncionario + " não será enviado ao REP " + rep.NumSerie + " pois seu CPF não está contido na lista de cargas de funcionários (PSW7375).";
                    SCRLog.LogError(ClassName, message);
                    var lineFeedback = new IntfFeedback { Message = message, Status = 9 };
                    AddIfNotExists(linesDescriptions, line, lineFeedback);
                }

                // currents holds the lines offered to the SDK. Lines refused while being added are
                // removed from it, so it ends up as the set expected back from the device.
                List<CommandCFNLine> currents = lines.Where(x => !string.IsNullOrWhiteSpace(x.Cpf)).ToList();

                // Envia para o relógio cada funcionário presente na lista
                if (currents.Count > 0)
                {
                    // Envia os funcionários para a lista do SDK
                    var currentsCache = currents.ToList();
                    // Iterates a copy because currents is modified inside the loop; removing from
                    // the list being enumerated would make foreach throw
                    // InvalidOperationException.
                    foreach (CommandCFNLine line in currentsCache)
                    {
                        // NomeFuncionario pode ter até 16 bytes. Caso tenha sido enviado um nome com mais de 16 bytes apenas a substring dos 16 primeiros bytes será utilizada
                        // Possui tratamento caso o tamanho da string seja menor que 16
                        var resumeNome = line.NomeFuncionario.Length >= 16 ? line.NomeFuncionario.Substring(0, 16) : line.NomeFuncionario;

                        // Seta a configuração definida no software para troca entre as biometrias INNER e LUMI no REP 671
                        bool validaBiometriaAcessoBool;
                        // Double verification always comes from configuration. The biometric
                        // requirement can be set per line: "S" means true, any other non-empty
                        // value means false, and an empty or null field falls back to
                        // configuration.
                        bool validaDuplaVerificacaoBool = Util.GetDuplaVerificacao();

                        if (string.IsNullOrEmpty(line.ExigeBiometria))
                            validaBiometriaAcessoBool = Util.GetValidacaoBiometria();
                        else
                            validaBiometriaAcessoBool = line.ExigeBiometria.Equals("S");

                        SCRLog.LogDebug(ClassName, $"CFN {line.NroFabricacao} - nomeFuncionario({line.NomeFuncionario}) | exigeBiometria({validaBiometriaAcessoBool}) | exigeDuplaVerificacao({validaDuplaVerificacaoBool}) | " +
                            "senhaTeclado(" + line.SenhaTeclado + ") | cracha(" + line.Cracha + ") | numeroPIS(" + line.NroPis + ") codBarras(" + line.CodBarras + ") | codTeclado(" + line.CodTeclado +
                            ") | codProximidade(" + line.CodProximidade + ") | CPF(" + line.Cpf + ")");

                        // Atribui o crachá para as situações que chegarem em branco
                        string codBarrasPadrao = string.IsNullOrEmpty(line.CodBarras) ? line.Cracha : line.CodBarras;
                        // Null counts as empty here too. For example, an empty CodTeclado with
                        // Cracha "123" sends "123" as the keypad code.
                        string codTecladoPadrao = string.IsNullOrEmpty(line.CodTeclado) ? line.Cracha : line.CodTeclado;
                        string codProximidadePadrao = string.IsNullOrEmpty(line.CodProximidade) ? line.Cracha : line.CodProximidade;

                        // When the keypad is disabled in configuration, the keypad code is forced
                        // to "0", overriding the badge fallback just computed.
                        if (!Util.GetTecladoHabilitado())
                        {
                            codTecladoPadrao = "0";
                            SCRLog.LogDebug("Config", "O teclado está desabilitado para registro!");
                        }
                        else
                            SCRLog.LogDebug("Config", "O teclado está habilitado para registro!");

                        // Envia cada funcionario para a lista de envio.
                        // Parametro nroPis não é utilizado, desta maneira o envio é através do cpf
                        fb = RetIncluirEmpregadosLista.GetFeedback(sdkv5.IncluirFuncionariosLista(line.NomeFuncionario, line.Cpf, codBarrasPadrao,
                                 codProximidadePadrao, codTecladoPadrao, resumeNome, line.SenhaTeclado, validaBiometriaAcessoBool,
                                 validaDuplaVerificacaoBool));

                        // Status 9 means the SDK refused the item. The line keeps that feedback
                        // and leaves currents, so it is neither part of the send nor counted as a
                        // timeout later.
                        if (fb.Status == 9)
                        {
                            SCRLog.LogError(ClassName, $"O SDK não aceitou a inclusão do cadastro do colaborador { line.CodFuncionario }. Mensagem: {fb.Message} - {fb.Status}");

                            AddIfNotExists(linesDescriptions, line, fb);
                            // Remove dos que foram adicionados a lista
                            currents.Remove(line);
                        }
                        else
                        {
                            // Being on the SDK list only means the item was accepted for sending;
                            // the device's verdict comes from the results read after the send.
                            SCRLog.LogDebug(ClassName, "CFN - O funcionário " + line.CodFuncionario + " foi incluído na lista de processamento do SDK para envio ao REP.");
                        }

                    }

                    // When every line was refused, nothing is sent and nothing is read back; those
                    // lines already hold their refusal feedback.
                    if (currents.Count > 0)
                    {
                        // If the whole send returns status 9, every remaining line gets that
                        // feedback. The per-item results are still read, but they cannot replace
                        // it because the first stored feedback wins.
                        fb = RetEnviarListaIndividualEmpregados.GetFeedback(sdkv5.EnviarListaIndividualFuncionarios());
                        if (fb.Status == 9)
                        {
                            SCRLog.LogError(ClassName, $"Erro na lista completa de funcionários! Não foi possível enviar a lista de funcionários ao REP! Mensagem: {fb.Message} - {fb.Status}");
                            currents.ForEach(line =>
                            {
                                AddIfNotExists(linesDescriptions, line, fb);
                            });
                        }
                        else
                        {
                            SCRLog.LogDebug(ClassName, "CFN - O REP aceitou o envio da lista de funcionários! Vai iniciar a leitura de cada cadastro enviado!");

                        }

                        // The number of per-item results to read. When it is zero or negative the
                        // loop below does not run, and every line in currents ends with the
                        // timeout feedback unless it already has one.
                        int quantity = sdkv5.LerQuantidade();

                        if (quantity > 0)
                        {
                            SCRLog.LogDebug(ClassName, $"CFN - {quantity} enviados com sucesso para o equipamento - {rep.NumSerie}");
                        }
                        else
                        {
                            SCRLog.LogError(ClassName, "CFN  -  Nenhum cadastro de colaborador foi enviado para o equipamento " + rep.NumSerie);

                        }

                        // Collects the lines that got a device answer, for the timeout pass after
                        // the loop.
                        List<CommandCFNLine> returnedCpfs = new List<CommandCFNLine>();

                        for (int i = 0; i < quantity; i++)
                        {
                            string returnedCpf = "";
                            // Verifica o resultado
                            // 0 - Dados lidos com sucesso
                            // 1 - Falha no retorno dos dados informado pelo SDK
                            // A partir de 2 - Falha do relógio ao retornar os dados
                            int result = sdkv5.LerResultado(i);

                            // LerStatus and LerCPF are called right after LerResultado(i), so
                            // their values are taken as those of position i; the calls keep this
                            // order.
                            if (result == 0)
                            {
                                int status = sdkv5.LerStatus();
                                returnedCpf = sdkv5.LerCPF();

                                // SUCESSO, ALTERADO, SEM_ALTERACOES and NAO_REALIZOU_OPERACAO map
                                // to status 0, REP_SEM_EMPREGADOR to status 1, and BASE_CHEIA and
                                // CPF_NAO_CADASTRADO to status 9.
                                switch (status)
                                {
                                    case (int)RetLerStatusEnum.SUCESSO:
                                        // Cadastro do funcionário realizado realizado com sucesso
                                        fb = new IntfFeedback { Status = 0, Message = "O funcionário de CPF: " + returnedCpf + " foi incluído com sucesso no equipamento." };
                                        SCRLog.LogDebug(ClassName, $"CFN  -  Leu status... Status: {fb.Status} Mensagem: {fb.Message}");
                                        break;
                                    case (int)RetLerStatusEnum.ALTERADO:
                                        // Cadastro do funcionário alterado com sucesso
                                        fb = new IntfFeedback { Status = 0, Message = "O funcionário de CPF: " + returnedCpf + " foi alterado com sucesso no equipamento." };
                                        SCRLog.LogDebug(ClassName, $"CFN  -  Leu status... Status: {fb.Status} Mensagem: {fb.Message}");
                                        break;
                                    case (int)RetLerStatusEnum.BASE_CHEIA:
                                        // Base do dispositivo cheia, não foi possível realizar o cadastro
                                        fb = new IntfFeedback { Status = 9, Message = "CFN - Base cheia." };
                                        SCRLog.LogDebug(ClassName, $"CFN  -  Leu status... Status: {fb.Status} Mensagem: {fb.Message}");
                                        break;
                                    case (int)RetLerStatusEnum.SEM_ALTERACOES:
                                        // Cadastro do funcionário sem alterações, nenhuma alteração foi encontrada e portanto o funcionário não foi alterado
                                        fb = new IntfFeedback { Status = 0, Message = "CFN -  Usuário sem alterações a serem realizadas." };
                                        SCRLog.LogDebug(ClassName, $"CFN  -  Leu status... Status: {fb.Status} Mensagem: {fb.Message}");
                                        break;
                                    case (int)RetLerStatusEnum.NAO_REALIZOU_OPERACAO:
                                        // Nenhuma operação realizada
                                        fb = new IntfFeedback { Status = 0, Message = "CFN  -  Não realizou nenhuma operação." };
                                        SCRLog.LogDebug(ClassName, $"CFN  -  Leu status... Status: {fb.Status} Mensagem: {fb.Message}");
                                        break;
                                    case (int)RetLerStatusEnum.REP_SEM_EMPREGADOR:
                                        // Relógio sem empregador cadastrado
                                        fb = new IntfFeedback { Status = 1, Message = "CFN  -  Relógio sem empregador cadastrado." };
                                        SCRLog.LogDebug(ClassName, $"CFN  -  Leu status... Status: {fb.Status} Mensagem: {fb.Message}");
                                        break;
                                    case (int)RetLerStatusEnum.CPF_NAO_CADASTRADO:
                                        // CPF do colaborador não cadastrado
                                        fb = new IntfFeedback { Status = 9, Message = "CFN  -  CPF do colaborador não cadastrado." };
                                        SCRLog.LogDebug(ClassName, $"CFN  -  Leu status... Status: {fb.Status} Mensagem: {fb.Message}");
                                        break;
                                    default:
                                        break;
                                }

                                // The line's CPF is left-padded with zeros to 11 characters before
                                // the exact comparison: a line CPF "1234567890" becomes
                                // "01234567890" and matches that returned value. Only currents is
                                // searched, so lines that were refused or discarded cannot be
                                // matched here.
                                CommandCFNLine currentLine = currents.Find(x => x.Cpf.PadLeft(11, '0') == returnedCpf);

                                if (currentLine != null)
                                {
                                    AddIfNotExists(linesDescriptions, currentLine, fb);
                                    // Records that this line got an answer, so the pass after the
                                    // loop does not mark it as a timeout.
                                    returnedCpfs.Add(currentLine);
                                }
                                else
                                    SCRLog.LogError(ClassName, "CFN  -  Não foi possível localizar a linha do arquivo CFN dos dados do colaborador que o REP rejeitou.");

                            }
                            else
                            {
                                // A non-zero result gives no feedback here. Because the CPF is not
                                // read, the line cannot be identified, and it ends with the
                                // timeout feedback below.
                                SCRLog.LogError(ClassName, $"CFN  -  O resultado lido da carga {i} indica erro na leitura dos dados do colaborador.");

                            }
                        }
                        // Runs over currents only, so lines discarded for a blank CPF or refused
                        // by the SDK are not touched. Each line left without a device answer gets
                        // status 1.
                        foreach (var line in currents)
                        {
                            // Both CPFs are padded to 11 digits, so a line whose CPF is stored
                            // with fewer digits is still counted as returned here.
                            if (!returnedCpfs.Any(x => x.Cpf.PadLeft(11, '0') == line.Cpf.PadLeft(11, '0')))
                            {
                                // Status 1 here covers any line with no result from the device,
                                // whether the read failed or the device never listed it.
                                var message = "Falha ao incluir colaborador " + line.CodFuncionario + ". Timeout ou falha de comunicação com o REP.";
                                var lineFeedback = new IntfFeedback { Status = 1, Message = message };
                                AddIfNotExists(linesDescriptions, line, lineFeedback);

                                SCRLog.LogError(ClassName, "CFN - Timeout na inclusão do colaborador " + line.CodFuncionario + ". Nenhum retorno recebido do REP.");
                            }
                        }
                    }
                }
                #endregion
            }
            else
            {
                // The older SDK keys people by PIS. Lines with a blank PIS are left out of
                // currentsv4 and are not sent. When any line was sent, the final pass marks these
                // lines as timeouts.
                InnerRepPlusSDK sdkv4 = DefaultRepManager.GetSDKInstance(rep);

                // Primeiro inicializa a lista
                sdkv4.InicializarListaEmpregados();

                // Usado com base em expressão lambda, separa aqueles com o PIS da lista
                List<CommandCFNLine> currentsv4 = lines.Where(x => !string.IsNullOrWhiteSpace(x.NroPis)).ToList();

                // Envia para o relógio cada funcionário presente na lista
                if (currentsv4.Count > 0)
                {
                    // Envia os funcionários para a lista do SDK
                    var currentsCache = currentsv4.ToList();
                    // Iterates a copy of currentsv4 as the 671 branch does, although this loop
                    // does not remove refused lines.
                    foreach (CommandCFNLine line in currentsCache)
                    {
                        // NomeFuncionario pode ter até 16 bytes. Caso tenha sido enviado um nome com mais de 16 bytes apenas a substring dos 16 primeiros bytes será utilizada
                        // Possui tratamento caso o tamanho da string seja menor que 16
                        var resumeNome = line.NomeFuncionario.Length >= 16 ? line.NomeFuncionario.Substring(0, 16) : line.NomeFuncionario;

                        // Same rules as the 671 branch: "S" or configuration for the biometric
                        // requirement, configuration only for double verification.
                        bool validaBiometriaAcessoBool;
                        bool validaDuplaVerificacaoBool = Util.GetDuplaVerificacao();

                        if (string.IsNullOrEmpty(line.ExigeBiometria))
                            validaBiometriaAcessoBool = Util.GetValidacaoBiometria();
                        else
                            validaBiometriaAcessoBool = line.ExigeBiometria.Equals("S");

                        SCRLog.LogDebug(ClassName, $"CFN {line.NroFabricacao} - nomeFuncionario({line.NomeFuncionario}) | exigeBiometria({validaBiometriaAcessoBool}) | exigeDuplaVerificacao({validaDuplaVerificacaoBool}) | " +
                            "senhaTeclado(" + line.SenhaTeclado + ") | cracha(" + line.Cracha + ") | numeroPIS(" + line.NroPis + ") codBarras(" + line.CodBarras + ") | codTeclado(" + line.CodTeclado +
                            ") | codProximidade(" + line.CodProximidade + ") | CPF(" + line.Cpf + ")");

                        // Atribui o crachá para as situações que chegarem em branco
                        string codBarrasPadrao = line.CodBarras.Equals("") ? line.Cracha : line.CodBarras;
                        // Here only an empty string falls back to the badge; unlike the 671
                        // branch, a null code is not treated as empty.
                        string codTecladoPadrao = line.CodTeclado.Equals("") ? line.Cracha : line.CodTeclado;
                        string codProximidadePadrao = line.CodProximidade.Equals("") ? line.Cracha : line.CodProximidade;

                        // A disabled keypad forces the keypad code to "0", as in the 671 branch.
                        if (!Util.GetTecladoHabilitado())
                        {
                            codTecladoPadrao = "0";
                            SCRLog.LogDebug(ClassName, "Config - O teclado está desabilitado para registro!");
                        }
                        else
                            SCRLog.LogDebug(ClassName, "Config - O teclado está habilitado para registro!");

                        // Tratamento para o PIS 12 dígitos
                        string pis = line.NroPis;

                        // A 12-digit PIS with a leading zero loses that zero before sending, so
                        // "012345678901" goes out as "12345678901". A 12-digit PIS starting with
                        // another digit, and a PIS of any other length, are sent unchanged.
                        if (!string.IsNullOrWhiteSpace(pis)
                            && pis.Length == 12)
                        {
                            if (pis.StartsWith("0"))
                                pis = pis.Substring(1);
                        }

                        // Envia cada funcionario para a lista de envio.
                        fb = RetIncluirEmpregadosLista.GetFeedback(sdkv4.IncluirEmpregadosLista(line.NomeFuncionario, pis, codBarrasPadrao, codProximidadePadrao, codTecladoPadrao, resumeNome,
                                    line.SenhaTeclado, validaBiometriaAcessoBool, validaDuplaVerificacaoBool));

                        // A refused line keeps its status 9 feedback but, unlike the 671 branch,
                        // stays in currentsv4; its later result or timeout cannot replace that
                        // first feedback.
                        if (fb.Status == 9)
                        {
                            SCRLog.LogError(ClassName, $"O SDK não aceitou a inclusão do cadastro do colaborador { line.CodFuncionario }. Mensagem: {fb.Message} - {fb.Status}");

                            AddIfNotExists(linesDescriptions, line, fb);
                        }
                        else
                        {
                            SCRLog.LogDebug(ClassName, "CFN - O funcionário " + line.CodFuncionario + " foi incluído na lista de processamento do SDK para envio ao REP.");
                        }
                    }

                    // Envia a lista de funcionários finalizada para o REP
                    if (currentsv4.Count > 0)
                    {
                        // Sent whenever currentsv4 is non-empty, even if every item was refused;
                        // the repeated count check just above holds whenever this block is
                        // reached.
                        int resultEnviarLista = sdkv4.EnviarListaIndividualEmpregados();

                        fb = RetEnviarListaIndividualEmpregados.GetFeedback(resultEnviarLista);
                        // A status 9 for the whole send goes to every line in currentsv4 except
                        // those that already hold a feedback.
                        if (fb.Status == 9)
                        {
                            SCRLog.LogError(ClassName, $"Erro na lista completa de funcionários! Não foi possível enviar a lista de funcionários ao REP! Mensagem: {fb.Message} - {fb.Status}");
                            currentsv4.ForEach(line =>
                            {
                                AddIfNotExists(linesDescriptions, line, fb);
                            });
                        }
                        else
                        {
                            SCRLog.LogDebug(ClassName, "CFN - O REP aceitou o envio da lista de funcionários! Vai iniciar a leitura de cada cadastro enviado!");

                        }

                        // The number of per-item results; the loop below reads that many
                        // positions.
                        int quantity = sdkv4.LerQuantidade();

                        if (quantity > 0)
                        {
                            SCRLog.LogDebug(ClassName, $"CFN - {quantity} enviados com sucesso para o equipamento - {rep.NumSerie}");
                        }
                        else
                        {
                            SCRLog.LogError(ClassName, "CFN  -  Nenhum cadastro de colaborador foi enviado para o equipamento " + rep.NumSerie);

                        }

                        // Lines that got a device answer; the final pass compares their PIS with
                        // each input line.
                        List<CommandCFNLine> returnedPis = new List<CommandCFNLine>();

                        for (int i = 0; i < quantity; i++)
                        {
                            string returnedPisS = "";
                            // Verifica o resultado
                            // 0 - Dados lidos com sucesso
                            // 1 - Falha no retorno dos dados informado pelo SDK
                            // A partir de 2 - Falha do relógio ao retornar os dados
                            int result = sdkv4.LerResultado(i);

                            if (result == 0)
                            {
                                int status = sdkv4.LerStatus();
                                returnedPisS = sdkv4.LerPis();

                                // Same mapping as the 671 branch, without a CPF_NAO_CADASTRADO
                                // case.
                                switch (status)
                                {
                                    case (int)RetLerStatusEnum.SUCESSO:
                                        fb = new IntfFeedback { Status = 0, Message = "O funcionário de PIS: " + returnedPisS + " foi incluído com sucesso no equipamento." };
                                        SCRLog.LogDebug(ClassName, $"CFN  -  Leu status... Status: {fb.Status} Mensagem: {fb.Message}");
                                        break;
                                    case (int)RetLerStatusEnum.ALTERADO:
                                        fb = new IntfFeedback { Status = 0, Message = "O funcionário de PIS: " + returnedPisS + " foi alterado com sucesso no equipamento." };
                                        SCRLog.LogDebug(ClassName, $"CFN  -  Leu status... Status: {fb.Status} Mensagem: {fb.Message}");
                                        break;
                                    case (int)RetLerStatusEnum.BASE_CHEIA:
                                        fb = new IntfFeedback { Status = 9, Message = "CFN - Base cheia." };
                                        SCRLog.LogDebug(ClassName, $"CFN  -  Leu status... Status: {fb.Status} Mensagem: {fb.Message}");
                                        break;
                                    case (int)RetLerStatusEnum.SEM_ALTERACOES:
                                        fb = new IntfFeedback { Status = 0, Message = "CFN -  O funcionário de PIS: " + returnedPisS + ", sem alterações a serem realizadas." };
                                        SCRLog.LogDebug(ClassName, $"CFN  -  Leu status... Status: {fb.Status} Mensagem: {fb.Message}");
                                        break;
                                    case (int)RetLerStatusEnum.NAO_REALIZOU_OPERACAO:
                                        fb = new IntfFeedback { Status = 0, Message = "CFN  -  Não realizou nenhuma operação." };
                                        SCRLog.LogDebug(ClassName, $"CFN  -  Leu status... Status: {fb.Status} Mensagem: {fb.Message}");
                                        break;
                                    case (int)RetLerStatusEnum.REP_SEM_EMPREGADOR:
                                        fb = new IntfFeedback { Status = 1, Message = "CFN  -  Relógio sem empregador cadastrado." };
                                        SCRLog.LogDebug(ClassName, $"CFN  -  Leu status... Status: {fb.Status} Mensagem: {fb.Message}");
                                        break;
                                    default:
                                        break;
                                }

                                // Takes the first line whose PIS contains the returned PIS, so an
                                // 11-digit result also finds a 12-digit line: "012345678901"
                                // contains "12345678901".
                                CommandCFNLine currentLine = currentsv4.Find(x => (x.NroPis.Contains(returnedPisS)));

                                if (currentLine != null)
                                {
                                    // Fix para os casos onde o PIS eh enviado com 12 digitos
                                    // O LerPis() sempre retorna 11 digitos,
                                    // por isso eh feita esta verificacao para tratar o retorno de PIS com 12 digitos
                                    string pis = currentLine.NroPis;

                                    // For a 12-digit PIS with a leading zero, the match must be
                                    // exact once the zero is dropped. Otherwise the position is
                                    // skipped with continue and gives no feedback. "012345678901"
                                    // passes for "12345678901".
                                    if (pis.Length == 12
                                        && pis.StartsWith("0"))
                                    {
                                        pis = pis.Substring(1);

                                        if (!pis.Equals(returnedPisS))
                                        {
                                            SCRLog.LogDebug(ClassName, "CFN - Não foi possível encontrar a linha do cadastro do colaborador no arquivo CFN!");
                                            continue;
                                        }

                                        // Define o retorno do comando para a linha correspondente
                                        AddIfNotExists(linesDescriptions, currentLine, fb);
                                        returnedPis.Add(currentLine);
                                    }

                                    if (currentLine != null)
                                    {
                                        AddIfNotExists(linesDescriptions, currentLine, fb);

                                        returnedPis.Add(currentLine);
                                    }

                                    // LerStatus is read again and mapped through RetLerStatus for
                                    // the log. The line already has a dictionary entry, so the
                                    // adds from here on leave that entry unchanged.
                                    fb = RetLerStatus.GetFeedback(sdkv4.LerStatus());
                                    SCRLog.LogDebug(ClassName, $"CFN  -  Leu status... Status: {fb.Status} Mensagem: {fb.Message}");

                                    if (fb.Status == 0)
                                        SCRLog.LogDebug(ClassName, "CFN - O colaborador " + currentLine.CodFuncionario + " foi incluído no equipamento com sucesso!");

                                    AddIfNotExists(linesDescriptions, currentLine, fb);

                                    returnedPis.Add(currentLine);
                                }
                                else
                                {
                                    // A returned PIS that no line contains is only logged.
                                    SCRLog.LogError(ClassName, "CFN  -  Não foi possível localizar a linha do arquivo CFN dos dados do colaborador que o REP rejeitou.");

                                }
                            }
                            else
                            {
                                // Non-zero results are cast to the SDK enum only to name them in
                                // the log. The line at that position cannot be identified and is
                                // left for the final pass.
                                InnerRepPlusSDK.ResultadoLeitura retEnum = (InnerRepPlusSDK.ResultadoLeitura)result;
                                SCRLog.LogError(ClassName, $"Erro ao ler o retorno do SDK em relação a leitura do cadastro da posição {i} da lista de inclusão! EnumSDK: {retEnum}");
                            }
                        }
                        // Marca como falha as linhas que não tiveram retorno do REP
                        foreach (var line in lines)
                        {
                            // Goes over all input lines, not just currentsv4, and compares PIS
                            // exactly. Any line with no device answer, including those with a
                            // blank PIS, gets status 1 unless it already has a feedback.
                            if (!returnedPis.Any(x => x.NroPis == line.NroPis))
                            {
                                var message = "Falha ao incluir colaborador " + line.CodFuncionario + ". Timeout ou falha de comunicação com o REP.";
                                var lineFeedback = new IntfFeedback { Status = 1, Message = message };
                                AddIfNotExists(linesDescriptions, line, lineFeedback);

                                SCRLog.LogError(ClassName, "CFN - Timeout na inclusão do colaborador " + line.CodFuncionario + ". Nenhum retorno recebido do REP.");
                            }
                        }
                    }
                }
            }
            // Cada linha deve ser atualizada com no máximo o retorno da ação para a órtão de log e para o protocolo SCR
            linesDescriptions.ToList().ForEach(kv => Util.BuildCFNReturnLine(kv.Key, kv.Value));
        }

        /// <summary>
        /// Exclui o funcionario no relogio
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="rep"></param>
        /// <param name="line"></param>
        public static void ExcluiFuncionario(List<CommandCFNLine> lines, InnerRep rep)
        {
            // Removes employees from the REP. The 671 branch sends CPFs through the V5 exclusion
            // list; the other branch sends each line's PIS through the older SDK without checking
            // it. After the send, each result position is matched back to a line and its feedback
            // stored, with the first feedback winning. Lines that get no feedback from any step
            // produce no return line.
            IntfFeedback fb = new IntfFeedback { Status = 1, Message = "Erro genérico - Ocorreu um erro ao tentar excluir o funcionário." };
            var linesDescriptions = new Dictionary<CommandCFNLine, IntfFeedback>();
            // Branches on rep.DeviceVersion, as the inclusion does.
            if (rep.DeviceVersion == DeviceVersion.Device671)
            {

                InnerRepPlus_V5 sdkv5 = DefaultRepManager.GetSDKV5Instance(rep);

                // Primeiro inicializa a lista
                sdkv5.InicializarListaCpfFuncionariosExclusao();

                #region ExcluiFuncionario do 671
                // Caso algum empregado não possua CPF ele será descartado com erro
                var currentsDiscarded = lines.Where(line => string.IsNullOrWhiteSpace(line.Cpf)).ToList();

                // Lines with a blank CPF get status 9 and are not added to the exclusion list.
                foreach (var line in currentsDiscarded)
                {
                    var message = "O colaborador " + line.CodFuncionario + " não será excluído do REP " + rep.NumSerie + " pois seu CPF não está contido na lista de cargas de funcionários (PSW7375).";
                    SCRLog.LogError(ClassName, message);
                    var lineFeedback = new IntfFeedback { Message = message, Status = 9 };
                    AddIfNotExists(linesDescriptions, line, lineFeedback);
                }

                // Only these lines are added to the SDK list; the result matching below still
                // searches the full input.
                List<CommandCFNLine> currents = lines.Where(x => !string.IsNullOrWhiteSpace(x.Cpf)).ToList();

                // Envia para o relógio cada funcionário presente na lista
                if (currents.Count > 0)
                {
                    // Envia os funcionários para a lista do SDK
                    foreach (CommandCFNLine line in currents.ToList())
                    {
                        // Envia cada funcionario para a lista de envio.
                        fb = RetIncluirPisEmpregadoListaExclusao.GetFeedback(sdkv5.IncluirCpfFuncionarioListaExclusao(line.Cpf));
                        // The log entry is written before the result is checked, so it appears for
                        // refused items too.
                        SCRLog.LogDebug(ClassName, "CFN - O colaborador de CPF " + line.Cpf + " foi incluído na lista de exclusão.");

                        // Only status 1 counts as a refusal at this step. The refused line stays
                        // in currents, so a failed send below would not change its feedback.
                        if (fb.Status == 1)
                        {
                            SCRLog.LogError(ClassName, $"O SDK não aceitou a inclusão do colaborador { line.CodFuncionario } à lista de inclusão. Mensagem: {fb.Message} - {fb.Status}");
                            AddIfNotExists(linesDescriptions, line, fb);
                        }

                    }

                    // Envia a lista de funcionários finalizada para o REP
                    fb = RetEnviarListaExclusaoEmpregados.GetFeedback(sdkv5.EnviarListaExclusaoFuncionarios());
                    // Logged before the send result is checked.
                    SCRLog.LogDebug(ClassName, "CFN - Enviada a lista de exclusão ao REP.");

                    // A status 1 for the whole send gives that feedback to every line with a valid
                    // CPF. The results are still read afterwards but cannot replace it.
                    if (fb.Status == 1)
                    {
                        SCRLog.LogError(ClassName, $"Ocorreu um erro ao enviar a lista de exclusão ao SDK! Todos os processos de exclusão serão definidos com status de erro! Mensagem: {fb.Message} - {fb.Status}");
                        currents.ForEach(line =>
                        {
                            AddIfNotExists(linesDescriptions, line, fb);
                        });
                    }

                    // Read even after a failed send; with a count of zero or less the loop does
                    // not run.
                    var quantity = sdkv5.LerQuantidade();

                    for (int i = 0; i < quantity; i++)
                    {
                        var result = sdkv5.LerResultado(i);
                        // The CPF is read right after LerResultado(i), which selects the item, and
                        // comes as 11 digits with leading zeros, so the line's CPF is padded
                        // before the exact comparison.
                        var cpf = sdkv5.LerCPF();
                        // Searches all lines, not only the valid ones; a line whose CPF is blank
                        // becomes eleven zeros and matches only a CPF of all zeros.
                        CommandCFNLine currentLine = lines.Find(x => x.Cpf.PadLeft(11, '0').Equals(cpf));

                        // A position whose CPF matches no line is only logged.
                        if (currentLine != null)
                        {
                            // A zero result takes the device status through RetLerStatus. Any
                            // other result becomes a status 1 feedback naming the SDK read code,
                            // still attached to the line found by CPF.
                            if (result == 0)
                            {
                                fb = RetLerStatus.GetFeedback(sdkv5.LerStatus());

                                if (fb.Status == 0)
                                    SCRLog.LogDebug(ClassName, "CFN - O colaborador " + currentLine.CodFuncionario + " foi excluído do equipamento com sucesso!");
                            }
                            else
                            {
                                var retEnum = (InnerRepPlus_V5.ResultadoLeitura)result;
                                var message = $"Erro ao ler o retorno do SDK em relação a leitura do cadastro da posição { i } da lista de exclusão! EnumSDK: { retEnum }";
                                fb = new IntfFeedback { Status = 1, Message = message };
                            }
                            AddIfNotExists(linesDescriptions, currentLine, fb);
                        }
                        else
                        {
                            SCRLog.LogDebug(ClassName, "CFN - Não foi possível encontrar a linha do cadastro do colaborador no arquivo CFN!");
                        }
                    }
                }
                else
                {
                    // With no valid CPF nothing is sent; only the status 9 entries for the
                    // discarded lines produce return lines.
                    SCRLog.LogDebug(ClassName, "CFN - Nenhum colaborador com CPF válido para exclusão foi encontrado na lista.");
                }

                #endregion
            }
            else
            {
                // No PIS check is made here: every line is added, a blank PIS included.
                InnerRepPlusSDK sdkv4 = DefaultRepManager.GetSDKInstance(rep);

                // Primeiro inicializa a lista
                sdkv4.InicializarListaPisEmpregadosExclusao();

                #region ExcluiFuncionario do 661
                // Envia para o relógio cada funcionário presente na lista
                foreach (CommandCFNLine line in lines)
                {

                    // Envia cada funcionario para a lista de envio.
                    fb = RetIncluirPisEmpregadoListaExclusao.GetFeedback(sdkv4.IncluirPisEmpregadoListaExclusao(line.NroPis));
                    SCRLog.LogDebug(ClassName, "CFN - O colaborador de PIS " + line.NroPis + " foi incluído na lista de exclusão.");

                    // Status 1 from adding is stored for the line; the send below still goes
                    // ahead.
                    if (fb.Status == 1)
                    {
                        SCRLog.LogError(ClassName, $"O SDK não aceitou a inclusão do colaborador { line.CodFuncionario } à lista de exclusão. Mensagem: {fb.Message} - {fb.Status}");
                        AddIfNotExists(linesDescriptions, line, fb);
                    }
                }

                // Envia a lista de funcionários finalizada para o REP
                fb = RetEnviarListaExclusaoEmpregados.GetFeedback(sdkv4.EnviarListaExclusaoEmpregados());
                SCRLog.LogDebug(ClassName, "CFN - Enviada a lista de exclusão ao REP.");

                // A failed send gives every input line a status 1 feedback, which later results
                // cannot replace.
                if (fb.Status == 1)
                {
                    SCRLog.LogError(ClassName, $"Ocorreu um erro ao enviar a lista de exclusão ao SDK! Todos os processos de exclusão serão definidos com status de erro! Mensagem: {fb.Message} - {fb.Status}");
                    lines.ForEach(line =>
                    {
                        AddIfNotExists(linesDescriptions, line, fb);
                    });
                }

                // Read even after a failed send; the loop runs only for a positive count.
                var quantity = sdkv4.LerQuantidade();

                for (int i = 0; i < quantity; i++)
                {
                    var result = sdkv4.LerResultado(i);
                    // Only a zero result reads the PIS. A failed position therefore cannot be tied
                    // to a line and gives no feedback from this loop.
                    if (result == 0)
                    {
                        var pis = sdkv4.LerPis();
                        // Containment match: a returned 11-digit PIS finds a line stored with 12
                        // digits, such as "012345678901" for "12345678901".
                        CommandCFNLine currentLine = lines.Find(x => (x.NroPis.Contains(pis)));

                        if (currentLine != null)
                        {
                            string nroPisTemp = currentLine.NroPis;

                            // For a 12-digit PIS with a leading zero, the result must equal the
                            // PIS once the zero is dropped, or the position is skipped.
                            if (nroPisTemp.Length == 12
                                && nroPisTemp.StartsWith("0"))
                            {
                                nroPisTemp = nroPisTemp.Substring(1);

                                if (!nroPisTemp.Equals(pis))
                                {
                                    SCRLog.LogDebug(ClassName, "CFN - Não foi possível encontrar a linha do cadastro do colaborador no arquivo CFN de inclusão!");
                                    continue;
                                }
                            }
                            fb = RetLerStatus.GetFeedback(sdkv4.LerStatus());

                            // Every status is recorded for its line, failed ones too, unless the
                            // line got an error earlier.
                            if (fb.Status == 0)
                            {
                                SCRLog.LogDebug(ClassName, "CFN - O colaborador " + currentLine.CodFuncionario + " foi excluído do equipamento com sucesso!");
                            }
                            AddIfNotExists(linesDescriptions, currentLine, fb);
                        }
                        else
                        {
                            SCRLog.LogDebug(ClassName, "CFN - Não foi possível encontrar a linha do cadastro do colaborador no arquivo CFN de inclusão!");
                        }

                    }
                    else
                    {
                        // The failing result is cast to the SDK enum only for the log text.
                        var retEnum = (InnerRepPlusSDK.ResultadoLeitura)result;
                        SCRLog.LogError(ClassName, $"Erro ao ler o retorno do SDK em relação a leitura do cadastro da posição { i } da lista de exclusão! EnumSDK: { retEnum }");
                    }
                }
                #endregion
            }

            // Cada linha deve ser atualizada com no máximo o retorno da ação para a órtão de log e para o protocolo SCR
            linesDescriptions.ToList().ForEach(kv => Util.BuildCFNReturnLine(kv.Key, kv.Value));


        }

        /// <summary>
        /// Envia o empregador para o relogio
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="rep"></param>
        /// <param name="line"></param>
        public static IntfFeedback EnviaEmpregador(CommandCEMLine line, InnerRep rep)
        {
            // Sends employer data to the REP through the older SDK object, whatever the device
            // version. When TipoDocumento is an integer, the location and then the employer are
            // defined, and a status 1 from either one stops the method. EnviarEmpregador is called
            // in every other case, including when TipoDocumento does not parse.
            InnerRepPlusSDK sdk = DefaultRepManager.GetSDKInstance(rep);

            // Define local e empregador se o tipo de documento for válido
            IntfFeedback fb;
            int documento;
            // TipoDocumento "1" parses to 1 and is passed as the document type with CnpjCpf and
            // CEI. " 1" also parses, since int.TryParse accepts surrounding white space. "" or "x"
            // skip both definitions.
            if (int.TryParse(line.TipoDocumento, out documento)){
                // Define o local
                fb = RetDefinirLocal.GetFeedback(sdk.DefinirLocal(line.Endereco));
                if (fb.Status == 1)
                {
                    return fb;
                }

                // Define o empregador
                fb = RetDefinirEmpregador.GetFeedback(sdk.DefinirEmpregador(line.RazaoSocial, line.CnpjCpf, line.CEI, documento));
                if (fb.Status == 1)
                {
                    return fb;
                }
            }

            // Envia o empregador
            fb = RetEnviarEmpregador.GetFeedback(sdk.EnviarEmpregador());
            // Only the send result is returned when both definitions succeeded or were skipped.
            return fb;
        }

        /// <summary>
        /// Coleta Marcacoes
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="rep"></param>
        /// <param name="line"></param>
        public static List<CommandCCMReturnLine> ColetaMarcacoes(CommandCCMLine line, InnerRep rep)
        {
            // Cria o retorno com as linhas
            List<CommandCCMReturnLine> returnLines = new List<CommandCCMReturnLine>();

            // NSR FINAL
            int NSR_FINAL = -1;

            // Collects punch records from the REP one NSR at a time, from NsrInicial up to
            // NsrFinal or, when NsrFinal is not set, until the device reports no more. Each record
            // that passes line.CheckRecord becomes a return line, and errors add a line with NSR
            // and type "-1". Progress is stored on the rep (last requested and last collected NSR,
            // last record type) so a later call can resume. NsrInicial is parsed before the try,
            // so a non-numeric value throws to the caller.
            int currentNSR = int.Parse(line.NsrInicial);

            int count = NSR_FINAL;
            // NSR_FINAL stays -1, meaning no upper bound, unless NsrFinal parses. "150" stops the
            // loop after NSR 150, while "" or "abc" leave it unbounded. TryParse writes 0 into
            // count on failure, but then the assignment is skipped.
            if (int.TryParse(line.NsrFinal, out count))
                NSR_FINAL = count;

            // stateCollect and collectAttempts are passed by ref to GetDataCollectUntilNotWait,
            // which overwrites both on every call.
            int stateCollect = 0;
            int collectAttempts = 0;
            // Each poll sleeps 15 ms, so 1000 polls allow about 15 seconds of waiting per status
            // check, and 3000 about 45 seconds when Util.GetRepIniciaConexao() is true.
            int maxAttempts = 1000;

            if (Util.GetRepIniciaConexao())
                maxAttempts = maxAttempts * 3;

            try
            {
                int retSolicitarRegistroNSR;
                

                // endProcess ends the loop after the current record is handled; errorCollect
                // leaves it at once through break.
                bool endProcess = false;
                bool errorCollect = false;

                // aplica esse recurso mesmo para SDK 671, QA solicitou se o cenário ocorreria no caso de reinicialização do REP e ele retornasse a quantidade total de registros novamente
                if (rep.getUltimoNsrSolicitado() > 0
                            && rep.getUltimoNsrSolicitado() != currentNSR)
                {
                    // Assegura que, caso ocorra uma desconexão repentina entre QAuto e SCR, permaneça o estado do currentNSR, que agora tem o controle centralizado no SCR
                    rep.UltimoNsrSolicitado = currentNSR;
                }
                else
                {
                    // Assegura nova inicialização para currentNSR
                    rep.UltimoNsrSolicitado = currentNSR;

                    // This start adjustment applies only when the previous request was 0 or the
                    // same NSR as now. If the last collected record's type is known and is not
                    // "3", and getUltimoNsrColetado(currentNSR) returns a positive number,
                    // collection starts right after that number. Example: NsrInicial 100, type "4"
                    // and a return of 120 start at 121.
                    if (!String.IsNullOrEmpty(rep.TipoRegistroUltimoNsr)
                        && !String.IsNullOrEmpty(rep.UltimoNsrColetado)
                        && !rep.TipoRegistroUltimoNsr.Equals("3")
                        && rep.getUltimoNsrColetado(currentNSR) > 0)
                    {
                        currentNSR = rep.getUltimoNsrColetado(currentNSR) + 1;

                        SCRLog.LogInfo(string.Format("CCM {0} - SolicitarRegistroNsr", line.NroFabricacao), string.Format("Último NSR {0} coletado não é uma marcação {1}. Definindo início da coleta para marcação seguinte: {2}", rep.UltimoNsrColetado, rep.TipoRegistroUltimoNsr, currentNSR));
                    }
                }


                // The SDK is chosen here by the firmware text, not by rep.DeviceVersion; firmware
                // whose first digit is 5 or more uses the V5 object.
                if (ValidateFirmwareVersion(rep.VersaoFW))
                {
                    var sdkvX = DefaultRepManager.GetSDKV5Instance(rep);

                    int offset = 5;

                    // Runs while currentNSR is within the bound, or with no bound when NSR_FINAL
                    // is -1, until a last-record signal; errors leave through break.
                    while ((currentNSR <= NSR_FINAL || NSR_FINAL == -1) && !endProcess)
                    {
                        // requisita coleta
                        retSolicitarRegistroNSR = sdkvX.SolicitarRegistroNsr(currentNSR);

                        // Only OK lets this NSR proceed. A busy device or any other code ends the
                        // whole collection without adding a return line.
                        switch (retSolicitarRegistroNSR)
                        {
                            case (int)InnerRepPlus_V5.RetSolicitarRegistroNSREnum.OK:
                                {
                                    SCRLog.LogDebug(string.Format("CCM {0} - SolicitarRegistroNsr", line.NroFabricacao), string.Format("Leitura iniciada para o NSR {0}...", currentNSR));
                                    break;
                                }
                            case (int)InnerRepPlus_V5.RetSolicitarRegistroNSREnum.EquipamentoOcupado:
                                {
                                    errorCollect = true;

                                    IntfFeedback retError = RetSolicitarRegistroNSR.GetFeedback(retSolicitarRegistroNSR);
                                    SCRLog.LogError(string.Format("CCM {0} - SolicitarRegistroNsr", line.NroFabricacao), string.Format("Falha ao tentar requisitar o nsr {0}. Erro: {1}", currentNSR, retError.Message));
                                    break;
                                }
                            default:
                                {
                                    errorCollect = true;

                                    SCRLog.LogError(string.Format("CCM {0} - SolicitarRegistroNsr", line.NroFabricacao), string.Format("Retorno desconhecido ao requisitar o nsr {0}. Cód. retorno: {1}", currentNSR, retSolicitarRegistroNSR));
                                    break;
                                }
                        }

                        // Leaves the NSR loop, so FinalizarLeitura below still runs.
                        if (errorCollect)
                        {
                            break;
                        }

                        // verifica status da coleta
                        int attempts = 5;
                        bool needNewAttempt = false;
                        // Polls the status up to five times, and each poll can wait up to
                        // maxAttempts × 15 ms. If the collection is still pending after the fifth
                        // poll, currentNSR moves back 5 and the outer loop asks again. From 12 it
                        // goes to 7; from 4 it goes to -1 and is then set to 1.
                        do
                        {
                            GetDataCollectUntilNotWait(sdkvX, ref stateCollect, ref collectAttempts, maxAttempts);
                            // The feedback is used only for its log message; the decisions below
                            // read the raw state.
                            var retStatusColeta = RetLerStatusColeta.GetFeedback(stateCollect);
                            SCRLog.LogDebug(string.Format("CCM {0} - LerStatusColeta", line.NroFabricacao), retStatusColeta.Message);

                            switch (stateCollect)
                            {
                                case (int)InnerRepPlus_V5.RetLerStatusColetaEnum.Solicitada:
                                    {
                                        // Coleta ainda pendente após o tempo de espera, recua o NSR para nova tentativa
                                        if (--attempts <= 0)
                                        {
                                            currentNSR = currentNSR - 5;
                                            offset--;

                                            if (currentNSR <= 1)
                                            {
                                                currentNSR = 1;
                                                offset = 0;
                                            }

                                            SCRLog.LogError(string.Format("CCM {0} - LerStatusColeta", line.NroFabricacao), string.Format("Utilizando offset para nova tentativa de coleta, offset: {0}, currentNsr: {1}", offset, currentNSR));
                                            needNewAttempt = true;
                                        }
                                        break;
                                    }
                                // A finished collection with a record goes straight to reading the
                                // result.
                                case (int)RetLerStatusColetaEnum.FINALIZADA_COM_REGISTRO:
                                    {
                                        // segue para a leitura do resultado
                                        break;
                                    }
                                // Marks the end but still reads this NSR's result and record
                                // below.
                                case (int)RetLerStatusColetaEnum.FINALIZADA_COM_ULTIMO_REGISTRO:
                                    {
                                        endProcess = true;
                                        break;
                                    }
                                // Ends collection with no return line. The block below does not
                                // check errorCollect first, so LerResultadoColeta is still called
                                // before the loop exits.
                                case (int)RetLerStatusColetaEnum.FINALIZADA_SEM_REGISTRO:
                                    {
                                        errorCollect = true;
                                        break;
                                    }
                                // Adds an error return line for this NSR. The result read below
                                // still runs and can add a second error line before the loop
                                // exits.
                                case (int)RetLerStatusColetaEnum.FALHA_COMUNICACAO_EQUIPAMENTO:
                                    {
                                        errorCollect = true;
                                        SCRLog.LogError(string.Format("CCM {0} - LerStatusColeta", line.NroFabricacao), string.Format("{0} - Falha de comunicação com o equipamento durante a coleta. Nsr: {1}. Cód. retorno: {2}", line.NroFabricacao, currentNSR, stateCollect));
                                        ReturnError(stateCollect, line, ref returnLines, currentNSR);
                                        break;
                                    }
                            }

                        } while (stateCollect == ((int)InnerRepPlus_V5.RetLerStatusColetaEnum.Solicitada) && !errorCollect && !needNewAttempt);

                        // busca dados coletados
                        if (!needNewAttempt)
                        {
                            // Skipped after a move-back, so a pending NSR is requested again from
                            // the earlier position without reading a result.
                            int retLerResultadoColeta = sdkvX.LerResultadoColeta();
                            switch (retLerResultadoColeta)
                            {
                                // Only this case and the last-record case go on to read the
                                // record.
                                case (int)InnerRepPlus_V5.RetLerResultadoColetaEnum.ResultadoLido:
                                    {
                                        // continua o processo
                                        SCRLog.LogDebug(line.NroFabricacao + " - LerResultadoColeta", string.Format("O registro nsr {0} foi lido com sucesso!", currentNSR));
                                        break;
                                    }
                                // As with the last-record status, the record is still read and
                                // returned before the loop ends.
                                case (int)InnerRepPlus_V5.RetLerResultadoColetaEnum.UltimoResultadoLido:
                                    {
                                        endProcess = true;
                                        SCRLog.LogDebug(string.Format("CCM {0} - LerResultadoColeta", line.NroFabricacao), string.Format("O registro nsr {0} é o último lido com sucesso!", currentNSR));
                                        break;
                                    }
                                // A missing NSR ends the collection without a return line for it.
                                case (int)InnerRepPlus_V5.RetLerResultadoColetaEnum.NsrNaoExiste:
                                    {
                                        errorCollect = true;
                                        SCRLog.LogDebug(string.Format("CCM {0} - LerResultadoColeta", line.NroFabricacao), string.Format("O registro nsr {0} não existe!", currentNSR));
                                        break;
                                    }
                                // Failure and unknown codes both add an error return line naming
                                // the NSR and the code, then end the collection.
                                case (int)InnerRepPlus_V5.RetLerResultadoColetaEnum.Falha:
                                    {
                                        errorCollect = true;

                                        IntfFeedback retError = RetLerResultadoColeta.GetFeedback(retLerResultadoColeta);
                                        SCRLog.LogError(string.Format("CCM {0} - LerResultadoColeta", line.NroFabricacao), string.Format("Falha ao tentar ler resultado da coleta. Nsr: {0}. Erro: {1}", currentNSR, retError.Message));

                                        ReturnError(retLerResultadoColeta, line, ref returnLines, currentNSR);

                                        break;
                                    }
                                default:
                                    {
                                        errorCollect = true;

                                        SCRLog.LogError(string.Format("CCM {0} - LerResultadoColeta", line.NroFabricacao), string.Format("Retorno desconhecido ao ler o resultado da coleta. Nsr: {0}. Cód. retorno: {1}", currentNSR, retLerResultadoColeta));
                                        ReturnError(retLerResultadoColeta, line, ref returnLines, currentNSR);
                                        break;
                                    }
                            }

                            // The check covers errors from both the status poll and the result
                            // read.
                            if (errorCollect)
                            {
                                break;
                            }

                            // lê registro e adiciona nas linhas de retorno
                            string record = sdkvX.LerRegistroLinha();

                            // The type is the character right after the 9-character NSR at the
                            // start of the record. It is stored even for records that CheckRecord
                            // rejects, and the next call's start adjustment reads it. A record
                            // shorter than 10 characters makes Substring throw, and the outer
                            // catch turns that into an error line.
                            rep.TipoRegistroUltimoNsr = record.Substring(9, 1);

                            SCRLog.LogDebug(string.Format("CCM {0} - LerRegistroLinha", line.NroFabricacao), string.Format("NSR: {0}, tipoRegistro: {1}, record: {2}", currentNSR, rep.TipoRegistroUltimoNsr, record));

                            // Converte a data e hora do registro do tipo 3 para o formato padrão
                            if (ValidateFirmwareVersion(rep.VersaoFW)
                                && !string.IsNullOrEmpty(record)
                                && rep.TipoRegistroUltimoNsr.Equals("3"))
                            {
                                // In this branch the firmware check above always holds. Type 3
                                // records are rebuilt from characters 0–8 (NSR), 9 (type), 10–28
                                // (a date-time text) and 34 onward (the rest); characters 29–33
                                // are dropped. The date text is parsed with DateTime.Parse under
                                // the current culture and written back as 12 digits, ddMMyyyyHHmm,
                                // so seconds are lost and the record gets shorter.
                                var nsr = record.Substring(0, 9);
                                var tpRegRoAsInt = int.Parse(record.Substring(9, 1));
                                var textDateTime = record.Substring(10, 19);
                                var cpfDsr = record.Substring(34);

                                SCRLog.LogDebug(ClassName, $"CCM - Registro linha: { record }");

                                // DateTime.Parse throws on text the current culture cannot read,
                                // which ends the collection through the outer catch.
                                DateTime dateTime = DateTime.Parse(textDateTime);

                                record = string.Format("{0}{1}{2}{3}",
                                    nsr, tpRegRoAsInt,
                                    dateTime.ToString("ddMMyyyyHHmm"),
                                    cpfDsr
                                );
                            }

                            // Only records accepted by CheckRecord are returned, but the NSR
                            // counter advances either way. Each return line carries the loop's NSR
                            // and the fixed type "3". UltimoNsrColetado then takes
                            // LerNumUltimoNsr, which the stop rule below reads.
                            if (line.CheckRecord(record))
                                returnLines.Add(new CommandCCMReturnLine(line.NroFabricacao, currentNSR.ToString(), "3", record));

                            // marca o último coletado
                            rep.UltimoNsrColetado = sdkvX.LerNumUltimoNsr();

                            // marca o próximo
                            currentNSR++;
                        }

                        // After each round, the loop stops once getUltimoNsrColetado(currentNSR)
                        // is below the next NSR to request. After reading 120, with 120 returned
                        // as the last, currentNSR is 121 and the loop ends.
                        if (rep.getUltimoNsrColetado(currentNSR) < currentNSR)
                        {
                            break;
                        }
                    }

                    // FinalizarLeitura below runs after any exit from the loop, error breaks
                    // included; an exception skips it by jumping to the catch.
                    SCRLog.LogInfo(string.Format("CCM {0} - LerNumUltimoNsr", line.NroFabricacao), string.Format("NSR final coletado: {0}", rep.UltimoNsrColetado));

                    // Finaliza a leitura
                    sdkvX.FinalizarLeitura();

                }
                else
                {
                    // Same sequence with the older SDK object, used when the firmware's first
                    // digit is below 5 or unreadable.
                    var sdkv4 = DefaultRepManager.GetSDKInstance(rep);

                    int offset = 5;

                    // Same bound and end rules as the V5 loop.
                    while ((currentNSR <= NSR_FINAL || NSR_FINAL == -1) && !endProcess)
                    {
                        // requisita coleta
                        retSolicitarRegistroNSR = sdkv4.SolicitarRegistroNsr(currentNSR);

                        // Any code other than OK ends the collection, with no return line, as in
                        // the V5 branch.
                        switch (retSolicitarRegistroNSR)
                        {
                            case (int)InnerRepPlusSDK.RetSolicitarRegistroNSREnum.OK:
                                {
                                    SCRLog.LogDebug(string.Format("CCM {0} - SolicitarRegistroNsr", line.NroFabricacao), string.Format("Leitura iniciada para o NSR {0}...", currentNSR));
                                    break;
                                }
                            case (int)InnerRepPlusSDK.RetSolicitarRegistroNSREnum.EquipamentoOcupado:
                                {
                                    errorCollect = true;

                                    IntfFeedback retError = RetSolicitarRegistroNSR.GetFeedback(retSolicitarRegistroNSR);
                                    SCRLog.LogError(string.Format("CCM {0} - SolicitarRegistroNsr", line.NroFabricacao), string.Format("Falha ao tentar requisitar o nsr {0}. Erro: {1}", currentNSR, retError.Message));
                                    break;
                                }
                            default:
                                {
                                    errorCollect = true;

                                    SCRLog.LogError(string.Format("CCM {0} - SolicitarRegistroNsr", line.NroFabricacao), string.Format("Retorno desconhecido ao requisitar o nsr {0}. Cód. retorno: {1}", currentNSR, retSolicitarRegistroNSR));
                                    break;
                                }
                        }

                        if (errorCollect)
                        {
                            break;
                        }

                        // verifica status da coleta
                        int attempts = 5;
                        bool needNewAttempt = false;
                        do
                        {
                            // The same polling helper, which picks the SDK type by the object's
                            // exact runtime type.
                            GetDataCollectUntilNotWait(sdkv4, ref stateCollect, ref collectAttempts, maxAttempts);
                            var retStatusColeta = RetLerStatusColeta.GetFeedback(stateCollect);
                            SCRLog.LogDebug(string.Format("CCM {0} - LerStatusColeta", line.NroFabricacao), retStatusColeta.Message);

                            switch (stateCollect)
                            {
                                case (int)InnerRepPlusSDK.RetLerStatusColetaEnum.Solicitada:
                                    {
                                        // Coleta ainda pendente após o tempo de espera, recua o NSR para nova tentativa
                                        if (--attempts <= 0)
                                        {
                                            // Same move-back as the V5 branch: five pending polls
                                            // in a row move currentNSR back 5, never below 1.
                                            currentNSR = currentNSR - 5;
                                            offset--;

                                            if (currentNSR <= 1)
                                            {
                                                currentNSR = 1;
                                                offset = 0;
                                            }

                                            SCRLog.LogError(string.Format("CCM {0} - LerStatusColeta", line.NroFabricacao), string.Format("Utilizando offset para nova tentativa de coleta, offset: {0}, currentNsr: {1}", offset, currentNSR));
                                            needNewAttempt = true;
                                        }
                                        break;
                                    }
                                case (int)RetLerStatusColetaEnum.FINALIZADA_COM_REGISTRO:
                                    {
                                        // segue para a leitura do resultado
                                        break;
                                    }
                                case (int)RetLerStatusColetaEnum.FINALIZADA_COM_ULTIMO_REGISTRO:
                                    {
                                        endProcess = true;
                                        break;
                                    }
                                case (int)RetLerStatusColetaEnum.FINALIZADA_SEM_REGISTRO:
                                    {
                                        errorCollect = true;
                                        break;
                                    }
                                case (int)RetLerStatusColetaEnum.FALHA_COMUNICACAO_EQUIPAMENTO:
                                    {
                                        errorCollect = true;
                                        SCRLog.LogError(string.Format("CCM {0} - LerStatusColeta", line.NroFabricacao), string.Format("{0} - Falha de comunicação com o equipamento durante a coleta. Nsr: {1}. Cód. retorno: {2}", line.NroFabricacao, currentNSR, stateCollect));
                                        // Adds an error return line; the result read below still
                                        // runs before the loop exits.
                                        ReturnError(stateCollect, line, ref returnLines, currentNSR);
                                        break;
                                    }
                            }

                        } while (stateCollect == ((int)InnerRepPlusSDK.RetLerStatusColetaEnum.Solicitada) && !errorCollect && !needNewAttempt);

                        // busca dados coletados
                        if (!needNewAttempt)
                        {
                            // Read only when no move-back happened in this round.
                            int retLerResultadoColeta = sdkv4.LerResultadoColeta();
                            switch (retLerResultadoColeta)
                            {
                                case (int)InnerRepPlusSDK.RetLerResultadoColetaEnum.ResultadoLido:
                                    {
                                        // continua o processo
                                        SCRLog.LogDebug(line.NroFabricacao + " - LerResultadoColeta", string.Format("O registro nsr {0} foi lido com sucesso!", currentNSR));
                                        break;
                                    }
                                case (int)InnerRepPlusSDK.RetLerResultadoColetaEnum.UltimoResultadoLido:
                                    {
                                        endProcess = true;
                                        SCRLog.LogDebug(string.Format("CCM {0} - LerResultadoColeta", line.NroFabricacao), string.Format("O registro nsr {0} é o último lido com sucesso!", currentNSR));
                                        break;
                                    }
                                case (int)InnerRepPlusSDK.RetLerResultadoColetaEnum.NsrNaoExiste:
                                    {
                                        errorCollect = true;
                                        SCRLog.LogDebug(string.Format("CCM {0} - LerResultadoColeta", line.NroFabricacao), string.Format("O registro nsr {0} não existe!", currentNSR));
                                        break;
                                    }
                                // Failure and unknown codes add an error return line and end the
                                // collection.
                                case (int)InnerRepPlusSDK.RetLerResultadoColetaEnum.Falha:
                                    {
                                        errorCollect = true;

                                        IntfFeedback retError = RetLerResultadoColeta.GetFeedback(retLerResultadoColeta);
                                        SCRLog.LogError(string.Format("CCM {0} - LerResultadoColeta", line.NroFabricacao), string.Format("Falha ao tentar ler resultado da coleta. Nsr: {0}. Erro: {1}", currentNSR, retError.Message));

                                        ReturnError(retLerResultadoColeta, line, ref returnLines, currentNSR);

                                        break;
                                    }
                                default:
                                    {
                                        errorCollect = true;

                                        SCRLog.LogError(string.Format("CCM {0} - LerResultadoColeta", line.NroFabricacao), string.Format("Retorno desconhecido ao ler o resultado da coleta. Nsr: {0}. Cód. retorno: {1}", currentNSR, retLerResultadoColeta));
                                        ReturnError(retLerResultadoColeta, line, ref returnLines, currentNSR);
                                        break;
                                    }
                            }

                            if (errorCollect)
                            {
                                break;
                            }
                            // lê registro e adiciona nas linhas de retorno
                            string record = sdkv4.LerRegistroLinha();

                            // Type taken from the character after the 9-character NSR and stored
                            // for the next call's start adjustment.
                            rep.TipoRegistroUltimoNsr = record.Substring(9, 1);

                            SCRLog.LogDebug(string.Format("CCM {0} - LerRegistroLinha", line.NroFabricacao), string.Format("NSR: {0}, tipoRegistro: {1}, record: {2}", currentNSR, rep.TipoRegistroUltimoNsr, record));

                            if(ValidateFirmwareVersion(rep.VersaoFW)
                                && !string.IsNullOrEmpty(record)
                                && rep.TipoRegistroUltimoNsr.Equals("3"))
                            {
                                string strNsr = record.Substring(0, 9);
                                int intTipoRegistro = int.Parse(record.Substring(9, 1));
                                string strDataHoraReg = record.Substring(10, 24);
                                string strReferencia = record.Substring(34);

                                DateTime dtDataHoraReg = DateTime.ParseExact(strDataHoraReg, "yyyy-MM-ddTHH:mm:sszzz", null);

                                string strFormatadaDataHora = dtDataHoraReg.ToString("ddMMyyyyHHmm");

                                record = string.Format("{0}{1}{2}{3}", strNsr, intTipoRegistro, strFormatadaDataHora, strReferencia);

                            }

                            // Only records accepted by CheckRecord are returned; the counter
                            // advances regardless.
                            if (line.CheckRecord(record))
                                returnLines.Add(new CommandCCMReturnLine(line.NroFabricacao, currentNSR.ToString(), "3", record));

                            // marca o último coletado
                            rep.UltimoNsrColetado = sdkv4.LerNumUltimoNsr();

                            // marca o próximo
                            currentNSR++;
                        }

                        // Same stop rule as the V5 branch.
                        if (rep.getUltimoNsrColetado(currentNSR) < currentNSR)
                        {
                            break;
                        }
                    }

                    SCRLog.LogInfo(string.Format("CCM {0} - LerNumUltimoNsr", line.NroFabricacao), string.Format("NSR final coletado: {0}", rep.UltimoNsrColetado));

                    // Finaliza a leitura
                    sdkv4.FinalizarLeitura();
                }

                return returnLines;
            }
            catch (Exception e)
            {
                // Any exception ends the collection. Records gathered so far are kept, and one
                // error line with NSR and type "-1" carrying the exception message is added.
                SCRLog.LogError("CCM ERROR", "Exception ao processar comando CCM!");
                SCRLog.LogError("CCM ERROR", e.StackTrace);

                var error = "Exception ao processar comando CCM! - " + e.Message;

                returnLines.Add(new CommandCCMReturnLine(line == null ? "" : line.NroFabricacao, "-1", "-1", error));
                return returnLines;
            }
        }

        /// <summary>
        /// Envia a data e hora para o relogio
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="rep"></param>
        /// <param name="line"></param>
        public static IntfFeedback EnviaDataHora(CommandCDHLine line, InnerRep rep)
        {
            // Applies a time offset to the REP clock. TimeOffset is read in minutes and turned
            // into whole hours by integer division, which truncates toward zero: 90 gives 1, -180
            // gives -3 and -90 gives -1. Text that does not parse gives 0.
            IntfFeedback feedback;
            int totalMinutes;
            int.TryParse(line.TimeOffset, out totalMinutes);

            // Converte para hora
            int totalHrs = totalMinutes / 60;

            // The SDK object follows the firmware's first digit; both paths call
            // EnviarRelogioComIncremento and use the same feedback mapping.
            if (ValidateFirmwareVersion(rep.VersaoFW))
            {
                var sdkv5 = DefaultRepManager.GetSDKV5Instance(rep);
                feedback = RetEnviarRelogioComIncremento.GetFeedback(sdkv5.EnviarRelogioComIncremento(totalHrs));
            }
            else
            {
                var sdkv4 = DefaultRepManager.GetSDKInstance(rep);
                feedback = RetEnviarRelogioComIncremento.GetFeedback(sdkv4.EnviarRelogioComIncremento(totalHrs));
            }

            return feedback;
        }

        /// <summary>
        /// Envia o horario de verão para o relogio
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="rep"></param>
        /// <param name="line"></param>
        public static IntfFeedback EnviaHorarioVerao(CommandCHVLine line, InnerRep rep)
        {
            // Always uses the older SDK object. Each date is read as eight characters: the first
            // two, the next two and the next four become integers passed in that order. Shorter or
            // non-numeric text throws to the caller, since nothing here catches it.
            var sdk = DefaultRepManager.GetSDKInstance(rep);

            sdk.DefinirHorarioVeraoSemMinutos(int.Parse(line.DataInicial.Substring(0, 2)), int.Parse(line.DataInicial.Substring(2, 2)), int.Parse(line.DataInicial.Substring(4, 4)),
                int.Parse(line.DataFinal.Substring(0, 2)), int.Parse(line.DataFinal.Substring(2, 2)), int.Parse(line.DataFinal.Substring(4, 4)));

            // Only the send is checked; the return of DefinirHorarioVeraoSemMinutos above is
            // discarded.
            IntfFeedback feedback = RetEnviarHorarioVerao.GetFeedback(sdk.EnviarHorarioVerao());
            return feedback;
        }

        /// <summary>
        /// Envia as senha do relogio
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="rep"></param>
        /// <param name="line"></param>
        public static IntfFeedback EnviarSenhas(CommandCSPLine line, InnerRep rep)
        {
            // Always uses the older SDK object, whatever the device version.
            var sdk = DefaultRepManager.GetSDKInstance(rep);
            // Define todas as senhas com o mesmo valor
            IntfFeedback fb = RetDefinirSenhas.GetFeedback(sdk.DefinirSenhas(line.SenhaSupervisor, line.SenhaSupervisor, line.SenhaSupervisor));
            // A status 1 from defining the passwords stops before anything is sent.
            if (fb.Status == 1)
            {
                return fb;
            }

            fb = RetEnviarSenhas.GetFeedback(sdk.EnviarSenhas());
            return fb;
        }

        /// <summary>
        /// Verifica se a versão principal do firmware é maior ou igual ao comparador
        /// </summary>
        /// <param name="version"></param>
        /// <param name="versionComparer"></param>
        /// <returns>Válido para FM 661 quando a versão do FW for menor que 5, válido para FM 671 quando a versão do FW for igual ou maior a 5</returns>
        public static bool ValidateFirmwareVersion(string version, int versionComparer = 5)
        {
            // Compares only the first character of the version with versionComparer: "5.02" passes
            // the default 5 and "4.9" does not, while with 3 "3.1" passes. Null, empty, or a
            // non-digit first character such as "v5" gives false.
            if (!string.IsNullOrEmpty(version))
            {
                version = version.Substring(0, 1);

                int retVersion;
                if (int.TryParse(version, out retVersion))
                {
                    if (retVersion >= versionComparer)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Valida a configuração de biometria de acesso
        /// </summary>
        /// <param name="valorConfig"></param>
        public static bool ValidaBiometriaAcesso(string valorConfig)
        {
            // Valida configuração em memória do SCR
            return valorConfig.Equals("S");
        }

        /// <summary>
        /// Envia as digitais
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="rep"></param>
        /// <param name="line"></param>
        public static void EnviarBiometria(List<CommandCTBLine> lines, InnerRep rep)
        {
            // Sends fingerprint templates. First, templates are lowercased in place on the
            // caller's line objects. The 671 branch filters out lines without a CPF or Template_1
            // and adds the rest by CPF; the other branch adds every line by PIS. Per-line refusals
            // are stored, the list is sent, and on success each result position is matched to a
            // line by employee code or by CPF/PIS. A null template makes ToLower throw here,
            // before any SDK call.
            lines.ForEach(bio => { 
                bio.Template_1 = bio.Template_1.ToLower();
                bio.Template_2 = bio.Template_2.ToLower();
                bio.Template_3 = bio.Template_3.ToLower();
            });

            // employeeCodes[i] is the employee code for result i. On the 671 branch it holds only the
            // lines put on the SDK list, and codes are removed when the SDK rejects an item, so the
            // indexes stay in line with the items actually added.
            var employeeCodes = lines.Select(line => line.CodFuncionario).ToList();

            // The generic error is used only if no SDK call replaces it.
            IntfFeedback fb = new IntfFeedback { Status = 1, Message = "Erro genérico - Ocorreu um erro durante a tentativa da inclusão da(s) digital(is)" };

            // Exactly one of the two SDK objects is set by the DeviceVersion branch; the send
            // phase checks the same field and then the object for null.
            InnerRepPlus_V5 sdkv5 = null;
            InnerRepPlusSDK sdkv4 = null;

            // Keyed by line; the first feedback stored for a line is the one turned into its
            // return line.
            var linesDescriptions = new Dictionary<CommandCTBLine, IntfFeedback>();
            if (rep.DeviceVersion == DeviceVersion.Device671)
            {
                // Define como utilizar o sdkv5
                sdkv5 = DefaultRepManager.GetSDKV5Instance(rep);

                // Primeiro inicializa a lista
                SCRLog.LogDebug(ClassName, "A lista de digitais do SDK será inicializada!");
                sdkv5.InicializarListaBio();

                // Caso algum empregado não possua CPF ele será descartado com erro
                var biosWithoutCPFs = lines.Where(line => string.IsNullOrWhiteSpace(line.Cpf)).ToList();

                // Linhas sem o template 1 serão descartadas com erro
                var biosWithoutTemplate1 = lines.Where(line => string.IsNullOrWhiteSpace(line.Template_1)).ToList();

                // A line with no Template_1 gets status 9 before the CPF check, so a line missing
                // both keeps this message.
                foreach (var line in biosWithoutTemplate1)
                {
                    var message = "O template 1 do colaborador " + line.CodFuncionario + " é nulo ou inválido e será ignorado!";
                    var lineFeedback = new IntfFeedback { Message = message, Status = 9 };
                    AddIfNotExists(linesDescriptions, line, lineFeedback);
                }

                // Lines without a CPF get status 9 and are not added, since the V5 calls take the
                // CPF as the key.
                foreach (var line in biosWithoutCPFs)
                {
                    var message = "Biometria(s) não enviadas(s): CPF(s) ausente(s) na lista.";
                    var lineFeedback = new IntfFeedback { Message = message, Status = 9 };
                    AddIfNotExists(linesDescriptions, line, lineFeedback);
                }

                // Only lines with both a CPF and Template_1 are offered to the SDK.
                List<CommandCTBLine> bios = lines.Where(x => !string.IsNullOrWhiteSpace(x.Cpf)).Where(x => !string.IsNullOrWhiteSpace(x.Template_1)).ToList();
                // Rebuilt from these lines so that its indexes follow the order in which items go
                // onto the SDK list.
                employeeCodes = bios.Select(line => line.CodFuncionario).ToList();

                // Envia para o relógio cada funcionário presente na lista
                if (bios.Count > 0)
                {
                    // Envia os funcionários para a lista do SDK
                    foreach (CommandCTBLine line in bios)
                    {
                        // Envia as duas digitais apenas quando o template 2 é válido e diferente do template 1
                        bool enviaDuasDigitais = (!string.IsNullOrWhiteSpace(line.Template_2)
                           && !line.Template_2.Contains("null")
                           && ValidateFirmwareVersion(rep.VersaoFW, 3)
                           && (!line.Template_2.Equals(line.Template_1, StringComparison.InvariantCultureIgnoreCase)));

                        // Envia cada funcionario para a lista de biometrias.
                        switch (rep.ModeloBiometricoSDK)
                        {
                            // Each model has its own SDK call, and "LM" shares the feedback
                            // mappers of "Nitgen". Two fingers are sent only when Template_2 is
                            // non-blank, has no "null" text, the firmware's first digit is 3 or
                            // more and it differs from Template_1 ignoring case; otherwise only
                            // Template_1 goes.
                            case "Nitgen":
                                {
                                    if (enviaDuasDigitais)
                                    {
                                        fb = RetIncluirEmpregadoListaBioDuasDigitais.GetFeedback(sdkv5.IncluirFuncionarioListaBioDuasDigitais(line.Cpf, line.Template_1, line.Template_2));
                                    }
                                    else
                                    {
                                        fb = RetIncluirEmpregadoListaBio.GetFeedback(sdkv5.IncluirFuncionarioListaBio(line.Cpf, line.Template_1));
                                    }
                                }
                                break;
                            case "LC":
                                {
                                    if (enviaDuasDigitais)
                                    {
                                        fb = RetIncluirEmpregadoListaBioLCDuasDigitais.GetFeedback(sdkv5.IncluirFuncionarioListaBioLCDuasDigitais(line.Cpf, line.Template_1, line.Template_2));
                                    }
                                    else
                                    {
                                        fb = RetIncluirEmpregadoListaBioLC.GetFeedback(sdkv5.IncluirFuncionarioListaBioLC(line.Cpf, line.Template_1));
                                    }
                                }
                                break;
                            case "LM":
                                {
                                    if (enviaDuasDigitais)
                                    {
                                        fb = RetIncluirEmpregadoListaBioDuasDigitais.GetFeedback(sdkv5.IncluirFuncionarioListaBioLMDuasDigitais(line.Cpf, line.Template_1, line.Template_2));
                                    }
                                    else
                                    {
                                        fb = RetIncluirEmpregadoListaBio.GetFeedback(sdkv5.IncluirFuncionarioListaBioLM(line.Cpf, line.Template_1));
                                    }
                                }
                                break;
                            default:
                                {
                                }
                                break;
                        }


                        // Status 1 records the line and drops its code from employeeCodes, keeping
                        // the index mapping used when the results are read.
                        if (fb.Status == 1)
                        {
                            // List.Remove drops the first matching code. Only status 1 leads here,
                            // so an item refused with another code keeps its place in
                            // employeeCodes.
                            AddIfNotExists(linesDescriptions, line, fb);
                            employeeCodes.Remove(line.CodFuncionario);
                        }

                    }
                }
            }
            else
            {
                // Define como utilizar o sdkv4
                sdkv4 = DefaultRepManager.GetSDKInstance(rep);

                // Primeiro inicializa a lista
                SCRLog.LogDebug(ClassName, "A lista de digitais do SDK será inicializada!");
                // The PIS branch does no CPF or template filtering; every line is offered.
                sdkv4.InicializarListaBio();

                // Envia para o relógio cada funcionário presente na lista
                foreach (CommandCTBLine line in lines)
                {
                    // Reset for every line, so an unknown model, which makes no SDK call, ends as
                    // status 1 and drops the line's code from employeeCodes.
                    fb = new IntfFeedback { Status = 1, Message = "Erro genérico - Ocorreu um erro durante a tentativa da inclusão da(s) digital(is)" };
                    bool enviaDuasDigitais = false;

                    // Envia as duas digitais apenas quando o template 2 é válido e diferente do template 1
                    if (!string.IsNullOrWhiteSpace(line.Template_2)
                        && !line.Template_2.Contains("null"))
                    {
                        // Same two-finger rule as the 671 branch, evaluated only after Template_2
                        // passed the blank and "null" checks.
                        enviaDuasDigitais = (ValidateFirmwareVersion(rep.VersaoFW, 3) && !line.Template_2.Equals(line.Template_1, StringComparison.InvariantCultureIgnoreCase));
                        System.Console.WriteLine("Validando se pode enviar duas biometrias...");
                    }

                    // Envia cada funcionario para a lista de biometrias.
                    switch (rep.ModeloBiometricoSDK)
                    {
                        case "Nitgen":
                            {
                                if (enviaDuasDigitais)
                                {
                                    fb = RetIncluirEmpregadoListaBioDuasDigitais.GetFeedback(sdkv4.IncluirEmpregadoListaBioDuasDigitais(line.NroPIS, line.Template_1, line.Template_2));
                                }
                                else
                                {
                                    fb = RetIncluirEmpregadoListaBio.GetFeedback(sdkv4.IncluirEmpregadoListaBio(line.NroPIS, line.Template_1));
                                }
                            }
                            break;
                        case "LC":
                            {
                                if (enviaDuasDigitais)
                                {
                                    fb = RetIncluirEmpregadoListaBioLCDuasDigitais.GetFeedback(sdkv4.IncluirEmpregadoListaBioLCDuasDigitais(line.NroPIS, line.Template_1, line.Template_2));
                                }
                                else
                                {
                                    fb = RetIncluirEmpregadoListaBioLC.GetFeedback(sdkv4.IncluirEmpregadoListaBioLC(line.NroPIS, line.Template_1));
                                }
                            }
                            break;
                        case "LM":
                            {
                                if (enviaDuasDigitais)
                                {
                                    fb = RetIncluirEmpregadoListaBioDuasDigitais.GetFeedback(sdkv4.IncluirEmpregadoListaBioLMDuasDigitais(line.NroPIS, line.Template_1, line.Template_2));
                                }
                                else
                                {
                                    fb = RetIncluirEmpregadoListaBio.GetFeedback(sdkv4.IncluirEmpregadoListaBioLM(line.NroPIS, line.Template_1));
                                }
                            }
                            break;
                        default:
                            {
                            }
                            break;
                    }
                    // Status 1 stores the feedback and removes the code, keeping employeeCodes in
                    // step with the SDK list.
                    if (fb.Status == 1)
                    {
                        AddIfNotExists(linesDescriptions, line, fb);

                        // Remove dos que foram adicionados a lista
                        employeeCodes.Remove(line.CodFuncionario);
                    }
                }
            }

            // Necessário verificar se identifica o device como leitor INNER ou LUMI para determinar o método aplicado no envio da biometria
            SCRLog.LogInfo(ClassName, "CTB - Enviando biometria do tipo " + rep.TipoBiometria);
            // The send phase branches on the same DeviceVersion check as the list-building phase
            // above.
            if (rep.DeviceVersion == DeviceVersion.Device671)
            {
                if (sdkv5 != null)
                {
                    // Items actually on the SDK list. When zero, nothing is sent, and lines
                    // without a stored feedback get no return line.
                    int quantity = sdkv5.LerQtdeListaBio();

                    if (quantity > 0)
                    {
                        SCRLog.LogInfo(ClassName, $"Foram adicionadas {quantity} biometrias à lista para envio ao REP {rep.NumSerie}.");

                        int result = -1;

                        // Repeats the send, sleeping 300 ms after each call, while the SDK answers
                        // AGUARDANDO or -1. There is no attempt limit, so the loop ends only when
                        // another code comes back.
                        do
                        {
                            result = sdkv5.EnviarListaBioFuncionarios();
                            SCRLog.LogDebug(ClassName, $"Retorno do envio da lista de digitais {result}");
                            Thread.Sleep(300);
                        } while (result == (int)RetEnviarListaBioEmpregadosEnum.AGUARDANDO ||
                                 result == -1);

                        // A failed send gives its feedback to every non-null input line that does
                        // not already hold one.
                        fb = RetEnviarListaBioEmpregados.GetFeedback(result);
                        if (fb.Status != 0)
                        {
                            var retEnum = (RetEnviarListaBioEmpregadosEnum)result;
                            SCRLog.LogError(ClassName, $"Não foi possível enviar as digitais ao REP! {result} - ({retEnum})");
                            var incrementer = 0;
                            lines.ForEach(line =>
                            {
                                incrementer++;
                                if (line != null)
                                    AddIfNotExists(linesDescriptions, line, fb);
                                else
                                    SCRLog.LogError(ClassName, $"A linha { incrementer } do arquivo de comando CTB estava nula para detalhar o retorno do comando!");
                            });
                        }
                        else
                        {
                            // Position i is paired with employeeCodes[i]. If quantity exceeds the
                            // size of employeeCodes, the index throws, and the catch logs it and
                            // moves on.
                            for (int i = 0; i < quantity; i++)
                            {
                                try
                                {
                                    sdkv5.LerPosicaoListaBio(i);
                                    string cpf = sdkv5.LerCPF();
                                    // Takes the employee code from employeeCodes by the same index.
                                    // The line is then found by that code or by the CPF, and the
                                    // code is tried first.
                                    var employeeCode = employeeCodes[i];
                                    SCRLog.LogDebug(ClassName, $"Lendo a posição {i} da lista de biometrias do SDK. Nessa posição estãos as digitais do CPF \"{cpf}\"");

                                    int resultBiometria = sdkv5.LerResultadoBiometria();
                                    fb = RetLerResultadoBiometria.GetFeedback(resultBiometria);

                                    // The first line whose code equals the one at this index, or
                                    // whose CPF contains the returned CPF, receives the result.
                                    CommandCTBLine currentLine = lines.Find(x => x.CodFuncionario.Equals(employeeCode) || x.Cpf.Contains(cpf));
                                    if (currentLine != null)
                                    {
                                        AddIfNotExists(linesDescriptions, currentLine, fb);
                                    }
                                    else
                                        SCRLog.LogWarn(ClassName, $"A linha { i + 1 } do arquivo de comando CTB não foi encontrada para registrar erros no campo de descrição de erro!");

                                    SCRLog.LogDebug(ClassName, $"{fb.Message} - {resultBiometria}");
                                }
                                catch (Exception ex)
                                {
                                    // An exception at one position is logged and the loop goes on
                                    // to the next one.
                                    SCRLog.LogError(ClassName, $"Exceção ao tentar enviar as digitais! {ex}");
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if (sdkv4 != null)
                {
                    // FormatarPis12Digitos(true) is called before the list is counted and sent on
                    // this SDK object.
                    sdkv4.FormatarPis12Digitos(true);
                    int quantity = sdkv4.LerQtdeListaBio();

                    if (quantity > 0)
                    {
                        int result = -1;

                        do
                        {
                            // Same unbounded retry as the V5 send: every 300 ms while AGUARDANDO
                            // or -1.
                            result = sdkv4.EnviarListaBioEmpregados();
                            SCRLog.LogDebug(ClassName, $"Retorno do envio da lista de digitais {result}");
                            Thread.Sleep(300);
                        } while (result == (int)RetEnviarListaBioEmpregadosEnum.AGUARDANDO ||
                                 result == -1);

                        // A failed send gives its feedback to every non-null line not already
                        // holding one.
                        fb = RetEnviarListaBioEmpregados.GetFeedback(result);

                        if (fb.Status != 0)
                        {
                            var retEnum = (RetEnviarListaBioEmpregadosEnum)result;
                            SCRLog.LogError(ClassName, $"Não foi possível enviar as digitais ao REP! {result} - ({retEnum})");
                            var incrementer = 0;
                            lines.ForEach(line =>
                            {
                                incrementer++;
                                if (line != null)
                                    AddIfNotExists(linesDescriptions, line, fb);
                                else
                                    SCRLog.LogError(ClassName, $"A linha { incrementer } do arquivo de comando CTB estava nula para detalhar o retorno do comando!");
                            });
                        }
                        else
                        {
                            // Relê a quantidade da lista após o envio
                            int lsQuantity = sdkv4.LerQtdeListaBio();

                            // The count read after the send drives the result loop, not the count
                            // read before it.
                            SCRLog.LogInfo(ClassName, $"Foram adicionadas {lsQuantity} biometrias à lista para envio ao REP {rep.NumSerie}.");
                            for (int i = 0; i < lsQuantity; i++)
                            {
                                try
                                {
                                    sdkv4.LerPosicaoListaBio(i);
                                    string pis = sdkv4.LerPis();
                                    var employeeCode = employeeCodes[i];
                                    SCRLog.LogDebug(ClassName, $"Lendo a posição {i} da lista de biometrias do SDK. Nessa posição estãos as digitais do PIS \"{pis}\"");
                                    int resultBiometria = sdkv4.LerResultadoBiometria();
                                    fb = RetLerResultadoBiometria.GetFeedback(resultBiometria);

                                    // Same matching as the 671 branch, with the PIS in place of
                                    // the CPF.
                                    CommandCTBLine currentLine = lines.Find(x => x.CodFuncionario.Equals(employeeCode) || x.NroPIS.Contains(pis));
                                    if (currentLine != null)
                                    {
                                        AddIfNotExists(linesDescriptions, currentLine, fb);
                                    }
                                    else
                                        SCRLog.LogWarn(ClassName, $"A linha { i + 1 } do arquivo de comando CTB não foi encontrada para registrar erros no campo de descrição de erro!");


                                    SCRLog.LogDebug(ClassName, $"{fb.Message} - {resultBiometria}");
                                }
                                catch (Exception ex)
                                {
                                    SCRLog.LogError(ClassName, $"Exceção ao tentar enviar as digitais! {ex}");
                                }
                            }
                        }
                    }
                }
            }
            // Cada linha deve ser atualizada com no máximo o retorno da ação para a órtão de log e para o protocolo SCR
            linesDescriptions.ToList().ForEach(kv => Util.BuildCTBReturnLine(kv.Key, kv.Value));
        }

        /// <summary>
        /// Exclui as digitais
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="rep"></param>
        /// <param name="line"></param>
        public static void ExcluirBiometria(List<CommandCTBLine> lines, InnerRep rep)
        {

            // Removes fingerprint templates from the REP. The 671 branch lists people by CPF and
            // the other by PIS; the list is sent, and each result position is matched back to a
            // line. Unlike the inclusion, return lines are built directly with
            // Util.BuildCTBReturnLine as results arrive, with no dictionary.
            IntfFeedback fb = new IntfFeedback { Status = 1, Message = "Erro genérico - Ocorreu um erro durante a tentativa de exclusão da(s) digital(is)" };

            // Index i matches result position i; lines skipped for a missing CPF have their code
            // removed so the indexes stay aligned.
            var employeeCodes = lines.Select(line => line.CodFuncionario).ToList();

            InnerRepPlusSDK sdkv4 = null;
            InnerRepPlus_V5 sdkv5 = null;

            if (rep.DeviceVersion == DeviceVersion.Device671)
            {
                // Define como utilizar o sdkv5
                sdkv5 = DefaultRepManager.GetSDKV5Instance(rep);

                // Primeiro inicializa a lista
                sdkv5.InicializarListaBio();

                // Envia para o relógio cada funcionário presente na lista
                foreach (CommandCTBLine line in lines)
                {
                    // A line with an empty CPF gets a status 1 return line at once and is not
                    // added to the list.
                    if (string.IsNullOrEmpty(line.Cpf))
                    {
                        var message = "Biometria(s) não excluida(s): CPF(s) ausente(s) na lista.";
                        SCRLog.LogError(ClassName, message);

                        fb.Message = message;
                        fb.Status = 1;
                        Util.BuildCTBReturnLine(line, fb);
                        employeeCodes.Remove(line.CodFuncionario);

                        continue;
                    }

                    SCRLog.LogDebug(ClassName, "Adicionando o CPF " + line.Cpf + " à lista de exclusão de digitais do SDK para o REP - " + rep.NumSerie + "!");
                    sdkv5.IncluirCpfFuncionarioListaBio(line.Cpf);
                }
            }
            else
            {
                // Define como utilizar o sdkv4
                sdkv4 = DefaultRepManager.GetSDKInstance(rep);

                // Primeiro inicializa a lista
                sdkv4.InicializarListaBio();

                // Envia para o relógio cada funcionário presente na lista
                foreach (CommandCTBLine line in lines)
                {
                    // Envia cada funcionario para a lista de envio.
                    SCRLog.LogDebug(ClassName, "Adicionando o PIS " + line.NroPIS + " à lista de exclusão de digitais do SDK para o REP - " + rep.NumSerie + "!");
                    // Every line's PIS is added as it is, with no blank check.
                    sdkv4.IncluirPisEmpregadoListaBio(line.NroPIS);
                }
            }

            if (rep.DeviceVersion == DeviceVersion.Device671)
            {
                if (sdkv5 != null)
                {
                    int result = -1;

                    // With no item on the list nothing is sent; in the 671 branch, only the
                    // missing-CPF lines then have return lines.
                    var quantity = sdkv5.LerQtdeListaBio();

                    if (quantity > 0)
                    {
                        SCRLog.LogDebug(ClassName, $"{quantity} biometrias serão excluídas do REP - {rep.NumSerie}");

                        // Retries every 10 ms while the answer is AGUARDANDO or -1, with no
                        // attempt limit.
                        do
                        {
                            result = sdkv5.EnviarListaBioExclusao();
                            Thread.Sleep(10);
                        } while (result == (int)RetEnviarListaBioEmpregadosEnum.AGUARDANDO ||
                                 result == -1);

                        fb = RetEnviarListaBioExclusao.GetFeedback(result);
                        // A failed send builds a return line with this feedback for every non-null
                        // input line.
                        if (fb.Status != 0)
                        {
                            var incrementer = 0;
                            lines.ForEach(line =>
                            {
                                incrementer++;
                                if (line != null)
                                    Util.BuildCTBReturnLine(line, fb);
                                else
                                    SCRLog.LogError(ClassName, $"A linha { incrementer } do arquivo de comando CTB estava nula para detalhar o retorno do comando!");
                            });
                        }
                        else
                        {
                            // The count is read again after the send, and results are read for
                            // that many positions.
                            var lsQuantity = sdkv5.LerQtdeListaBio();

                            SCRLog.LogDebug(ClassName, $"Lendo os {lsQuantity} registros de exclusões de digitais do REP - {rep.NumSerie}");
                            for (int i = 0; i < lsQuantity; i++)
                            {
                                try
                                {
                                    sdkv5.LerPosicaoListaBio(i);
                                    string cpf = sdkv5.LerCPF();
                                    var employeeCode = employeeCodes[i];
                                    SCRLog.LogDebug(ClassName, $"Lendo a posição {i} da lista de biometrias do SDK. Nessa posição estãos as digitais excluídas do CPF \"{cpf}\"");
                                    int resultBiometria = sdkv5.LerResultadoBiometria();
                                    fb = RetLerResultadoBiometria.GetFeedback(resultBiometria);
                                    // Matches by the employee code at this index or by an exact
                                    // CPF.
                                    CommandCTBLine currentLine = lines.Find(x => x.CodFuncionario.Equals(employeeCode) || x.Cpf.Equals(cpf));
                                    if (currentLine != null)
                                        Util.BuildCTBReturnLine(currentLine, fb);
                                    else
                                        SCRLog.LogWarn(ClassName, $"A linha { i + 1 } do arquivo de comando CTB não foi encontrada para registrar erros no campo de descrição de erro!");


                                    SCRLog.LogDebug(ClassName, $"{fb.Message} - {resultBiometria}");
                                }
                                catch (Exception ex)
                                {
                                    // An exception at one position is logged and the loop
                                    // continues.
                                    SCRLog.LogError(ClassName, $"Exceção ao tentar excluir as digitais! {ex}");
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if (sdkv4 != null)
                {
                    int result = -1;

                    var quantity = sdkv4.LerQtdeListaBio();

                    if (quantity > 0)
                    {
                        SCRLog.LogDebug(ClassName, $"{quantity} biometrias serão excluídas do REP - {rep.NumSerie}");

                        do
                        {
                            // Same unbounded 10 ms retry as the V5 exclusion.
                            result = sdkv4.EnviarListaBioExclusao();
                            Thread.Sleep(10);
                        } while (result == (int)RetEnviarListaBioEmpregadosEnum.AGUARDANDO ||
                                 result == -1);

                        fb = RetEnviarListaBioExclusao.GetFeedback(result);
                        if (fb.Status != 0)
                        {
                            var incrementer = 0;
                            lines.ForEach(line =>
                            {
                                incrementer++;
                                if (line != null)
                                    Util.BuildCTBReturnLine(line, fb);
                                else
                                    SCRLog.LogError(ClassName, $"A linha { incrementer } do arquivo de comando CTB estava nula para detalhar o retorno do comando!");
                            });
                        }
                        else
                        {
                            var lsQuantity = sdkv4.LerQtdeListaBio();

                            SCRLog.LogDebug(ClassName, $"Lendo os {lsQuantity} registros de exclusões de digitais do REP - {rep.NumSerie}");
                            for (int i = 0; i < lsQuantity; i++)
                            {
                                try
                                {
                                    sdkv4.LerPosicaoListaBio(i);
                                    string pis = sdkv4.LerPis();
                                    var employeeCode = employeeCodes[i];
                                    SCRLog.LogDebug(ClassName, $"Lendo a posição {i} da lista de biometrias do SDK. Nessa posição estãos as digitais excluídas do PIS \"{pis}\"");
                                    int resultBiometria = sdkv4.LerResultadoBiometria();
                                    fb = RetLerResultadoBiometria.GetFeedback(resultBiometria);
                                    // Matches by the employee code at this index or by an exact
                                    // PIS.
                                    CommandCTBLine currentLine = lines.Find(x => x.CodFuncionario.Equals(employeeCode) || x.NroPIS.Equals(pis));
                                    if (currentLine != null)
                                        Util.BuildCTBReturnLine(currentLine, fb);
                                    else
                                        SCRLog.LogWarn(ClassName, $"A linha { i + 1 } do arquivo de comando CTB não foi encontrada para registrar erros no campo de descrição de erro!");

                                    SCRLog.LogDebug(ClassName, $"{fb.Message} - {resultBiometria}");
                                }
                                catch (Exception ex)
                                {
                                    SCRLog.LogError(ClassName, $"Exceção ao tentar excluir as digitais! {ex}");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copia digitais
        /// </summary>
        /// <param name="lines"></param>
        /// <param name="rep"></param>
        /// <param name="line"></param>
        public static void CopiarBiometria(List<CommandCTBLine> lines, InnerRep rep)
        {
            // Copies fingerprint templates from the REP into the command lines. The device is
            // first asked which people have templates, that whole list is then asked for its
            // templates, and each returned position writes uppercased Template_1 and Template_2
            // into the matching line. Templates are requested for every person enrolled on the
            // device, not only for the given lines. The PIS branch asks again, with a "9" prefix,
            // for 11-digit PIS values the device did not return.
            InnerRepPlusSDK sdkv4 = null;
            InnerRepPlus_V5 sdkv5 = null;
            var linesDescriptions = new Dictionary<CommandCTBLine, IntfFeedback>();
            IntfFeedback fb;

            if (rep.DeviceVersion == DeviceVersion.Device671)
            {
                sdkv5 = DefaultRepManager.GetSDKV5Instance(rep);
                sdkv5.InicializarListaBio();

                // Caso algum empregado não possua CPF ele será descartado com erro
                var biosWithoutCPFs = lines.Where(line => string.IsNullOrWhiteSpace(line.Cpf)).ToList();
                // Generic error; replaced by each feedback stored below.
                fb = new IntfFeedback { Status = 1, Message = "Erro genérico - Ocorreu um erro durante a tentativa de cópia da(s) digital(is)" };

                // Adiciona erro para aqueles que nao tem CPF
                foreach (var line in biosWithoutCPFs)
                {
                    var message = "Biometria(s) não copiada(s): CPF(s) ausente(s) na lista.";
                    SCRLog.LogError(ClassName, message);

                    var lineFeedback = new IntfFeedback { Message = message, Status = 9 };

                    // Remove a linha da lista de comandos CTB para não processar novamente e duplicar o retorno das linhas
                    lines.RemoveAll(l => l.CodFuncionario == line.CodFuncionario);

                    AddIfNotExists(linesDescriptions, line, lineFeedback);
                }
            }
            else
            {
                // Define como utilizar o sdkv4
                sdkv4 = DefaultRepManager.GetSDKInstance(rep);

                // Primeiro inicializa a lista
                sdkv4.InicializarListaBio();
            }

            if (rep.DeviceVersion == DeviceVersion.Device671)
            {
                if (sdkv5 != null)
                {
                    // Asks the device for the list of people with stored templates. A non-zero
                    // return leaves quantity at -1, and every line then gets the "no template
                    // returned" status 9.
                    int result = sdkv5.SolicitarListaBioFuncionarios();

                    int quantity = -1;
                    if (result == 0)
                        quantity = sdkv5.LerQtdeListaBio();

                    if (quantity > 0)
                    {
                        List<string> allRepBiometrics = new List<string>();

                        // Primeiro cria uma lista com cada CPF do REP
                        for (int i = 0; i < quantity; i++)
                        {
                            sdkv5.LerPosicaoListaBio(i);
                            // CPFs are padded to 11 digits before being put back on the list.
                            var cpf = sdkv5.LerCPF().PadLeft(11, '0');
                            SCRLog.LogDebug(ClassName, $"O colaborador de CPF \"{cpf}\" possui as digitais da posição {i + 1} da lista de digitais recebidas do SDK.");
                            allRepBiometrics.Add(cpf);
                        }

                        // Inicializa a lista novamente, para enviar todos os itens recebidos anteriormente e coletar os templates das biometrias
                        sdkv5.InicializarListaBio();
                        // The list is rebuilt from all CPFs just read, so the template request
                        // covers everyone enrolled on the device.
                        foreach (var cpfFuncionario in allRepBiometrics)
                        {
                            sdkv5.IncluirCpfFuncionarioListaBio(cpfFuncionario);
                            SCRLog.LogDebug(ClassName, "Adicionando o colaborador de CPF \"" + cpfFuncionario + "\" à lista de digitais do SDK.");
                        }

                        result = -1;

                        // Retries every 300 ms while AGUARDANDO or -1, with no attempt limit.
                        do
                        {
                            result = sdkv5.SolicitarTemplatesListaBio();
                            SCRLog.LogDebug(ClassName, $"Retorno da coleta da lista de digitais {result}");
                            Thread.Sleep(300);
                        } while (result == (int)RetSolicitarTemplatesListaBioEnum.AGUARDANDO ||
                                 result == -1);

                        fb = RetSolicitarTemplatesListaBio.GetFeedback(result);
                        SCRLog.LogDebug(ClassName, $"CTB - {fb.Message} - Status: {fb.Status}");

                        // A failed template request gives its feedback to every remaining line
                        // without one.
                        if (fb.Status != 0)
                        {
                            var retEnum = (RetSolicitarTemplatesListaBioEnum)result;
                            SCRLog.LogError(ClassName, $"Não foi possível coletar as digitais ao REP! {result} - ({retEnum})");
                            var incrementer = 0;
                            lines.ForEach(line =>
                            {
                                incrementer++;
                                if (line != null)
                                    AddIfNotExists(linesDescriptions, line, fb);
                                else
                                    SCRLog.LogError(ClassName, $"A linha { incrementer } do arquivo de comando CTB estava nula para detalhar o retorno do comando!");
                            });
                        }
                        else
                        {
                            // The count is read again after the request; positions are read up to
                            // this count.
                            quantity = sdkv5.LerQtdeListaBio();

                            if (quantity > 0)
                            {
                                for (int i = 0; i < quantity; i++)
                                {
                                    // Each position's read status comes from LerPosicaoListaBio;
                                    // LerCPF is read whatever that status was.
                                    fb = RetLerPosicaoListaBio.GetFeedback(sdkv5.LerPosicaoListaBio(i));
                                    SCRLog.LogDebug(ClassName, $"CTB - {fb.Message}. Status: {fb.Status}");

                                    string cpf = sdkv5.LerCPF();

                                    if (fb.Status != 0)
                                    {
                                        SCRLog.LogDebug(ClassName, $"Não foi possível obter os templates do colaborador de CPF {cpf} da posição {i} da lista de biometrias coletadas do REP.");
                                        var retEnum = (RetEnviarListaBioEmpregadosEnum)result;
                                        SCRLog.LogError(ClassName, $"Não foi possível coletar as digitais da posição {i} da lista de biometrias do REP! {result} - ({retEnum})");

                                        // Matches by substring of the line's CPF padded to 11
                                        // digits, so a CPF returned with fewer digits, or a
                                        // line's CPF stored with fewer, can still find its line.
                                        CommandCTBLine currentLine = lines.Find(x => x.Cpf.PadLeft(11, '0').Contains(cpf));

                                        if (currentLine != null)
                                        {
                                            SCRLog.LogDebug(ClassName, "CPF - " + cpf + ".");
                                            AddIfNotExists(linesDescriptions, currentLine, fb);
                                        }
                                        else
                                            SCRLog.LogError(ClassName, "A linha do arquivo de comando CTB estava nula para detalhar o retorno do comando!");
                                    }
                                    else
                                    {
                                        try
                                        {
                                            SCRLog.LogDebug(ClassName, $"Lendo a posição {i} da lista de biometrias do SDK. Nessa posição estãos as digitais do CPF \"{cpf}\"");
                                            string template1 = sdkv5.LerTemplate();
                                            string template2 = string.Empty;
                                            // Template_2 is read only when the firmware's first
                                            // digit is 3 or more, and is emptied when it equals
                                            // Template_1 ignoring case.
                                            if (ValidateFirmwareVersion(rep.VersaoFW, 3))
                                            {
                                                template2 = sdkv5.LerTemplate2();
                                                // O template 2 é descartado quando igual ao template 1
                                                if (!template2.Equals(template1, StringComparison.OrdinalIgnoreCase))
                                                {
                                                    SCRLog.LogDebug(ClassName, $"Adicionando o Template 2 à lista!");
                                                }
                                                else
                                                {
                                                    SCRLog.LogDebug(ClassName, $"Template 2 ignorado pois é igual ao Template 1");
                                                    template2 = string.Empty;
                                                }
                                            }

                                            // Same padded containment match as the failure path
                                            // above.
                                            CommandCTBLine currentLine = lines.Find(x => x.Cpf.PadLeft(11, '0').Contains(cpf));


                                            if (currentLine != null)
                                            {
                                                SCRLog.LogDebug(ClassName, "CPF - " + cpf + ".");
                                                // Templates are written back uppercased, while
                                                // EnviarBiometria lowercases them before sending.
                                                // Device people with no matching line are only
                                                // logged.
                                                currentLine.Template_1 = template1.ToUpper();
                                                SCRLog.LogDebug(ClassName, $"CTB - Template 1 -> [" + currentLine.Template_1 + "]");

                                                currentLine.Template_2 = template2.ToUpper();
                                                SCRLog.LogDebug(ClassName, $"CTB - Template 2 -> [" + currentLine.Template_2 + "]");

                                                AddIfNotExists(linesDescriptions, currentLine, fb);
                                            }
                                            else
                                                SCRLog.LogWarn(ClassName, $"A linha { i + 1 } do arquivo de comando CTB não foi encontrada para registrar erros no campo de descrição de erro!");
                                        }
                                        catch (Exception ex)
                                        {
                                            SCRLog.LogError(ClassName, $"Exceção ao tentar copiar as digitais! {ex}");
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // No enrolled people, or a failed list request: every line still in the
                        // list gets status 9.
                        foreach (var line in lines)
                        {
                            var message = "Nenhum template biométrico foi retornado pelo REP na cópia de biometrias.";
                            SCRLog.LogError(ClassName, message);
                            // Defini o retorno do comando para a linha correspondente
                            fb = new IntfFeedback { Message = message, Status = 9 };
                            AddIfNotExists(linesDescriptions, line, fb);
                        }
                    }
                }
            }
            else
            {
                if (sdkv4 != null)
                {
                    // Set before the list is requested and read on this SDK object.
                    sdkv4.FormatarPis12Digitos(true);
                    int result = sdkv4.SolicitarListaBioEmpregados();

                    int quantity = -1;
                    // Only a zero return reads the count; otherwise quantity stays -1 and every
                    // line gets status 9.
                    if (result == 0)
                        quantity = sdkv4.LerQtdeListaBio();

                    if (quantity > 0)
                    {
                        List<string> allRepBiometrics = new List<string>();

                        // Primeiro cria uma lista com cada PIS do REP
                        for (int i = 0; i < quantity; i++)
                        {
                            // PIS values are kept as the device returned them, without padding.
                            sdkv4.LerPosicaoListaBio(i);
                            var pis = sdkv4.LerPis();
                            SCRLog.LogDebug(ClassName, $"O colaborador de PIS \"{pis}\" possui as digitais da posição {i + 1} da lista de digitais recebidas do SDK.");
                            allRepBiometrics.Add(pis);
                        }

                        // Coleta os templates de todos os PIS listados pelo REP
                        var templatesInvalids = GetBioFromRepIfNotRetry(allRepBiometrics);

                        // Para os PIS de 11 dígitos sem retorno, tenta novamente com o prefixo 9
                        if (templatesInvalids != null && templatesInvalids.Count() > 0)
                        {
                            // Each PIS the device did not return, if it has 11 digits, is
                            // requested again with "9" in front: "12345678901" becomes
                            // "912345678901". Other lengths are not retried, and what the second
                            // call leaves unreturned is not used.
                            List<string> templatesInvalidsCache = new List<string>();

                            templatesInvalids.ForEach(x =>
                            {
                                if (x.Length == 11)
                                    templatesInvalidsCache.Add($"9{x}");
                            });

                            GetBioFromRepIfNotRetry(templatesInvalidsCache);
                        }
                    }
                    else
                    {
                        foreach (var line in lines)
                        {
                            var message = "Nenhum template biométrico foi retornado pelo REP na cópia de biometrias.";
                            SCRLog.LogError(ClassName, message);
                            // Defini o retorno do comando para a linha correspondente
                            fb = new IntfFeedback { Message = message, Status = 9 };
                            AddIfNotExists(linesDescriptions, line, fb);
                        }
                    }
                }
            }

            // Cada linha deve ser atualizada com no máximo o retorno da ação para a órtão de log e para o protocolo SCR
            linesDescriptions.ToList().ForEach(kv => Util.BuildCTBReturnLine(kv.Key, kv.Value));

            // Solicita ao REP os templates dos PIS informados e retorna os PIS que não foram retornados pelo equipamento
            List<string> GetBioFromRepIfNotRetry(List<String> allRepBiometrics)
            {
                // A local function sharing sdkv4, fb, lines, linesDescriptions and rep with the
                // method; it is called only from the PIS branch, where sdkv4 is set. It rebuilds
                // the SDK list from the given PIS values, requests their templates, fills matching
                // lines, and returns the given values that no result position reported. Asked for
                // A, B and C with only A returned, it gives B and C.
                var returnedPis = new List<string>();

                sdkv4.InicializarListaBio();

                // Inicializa a lista do SDK
                foreach (var pisFuncionario in allRepBiometrics)
                {
                    sdkv4.IncluirPisEmpregadoListaBio(pisFuncionario);
                    SCRLog.LogDebug(ClassName, "Adicionando o colaborador de PIS \"" + pisFuncionario + "\" à lista de digitais do SDK.");
                }

                int result = -1;

                // Retries every 300 ms while AGUARDANDO or -1, with no attempt limit.
                do
                {
                    result = sdkv4.SolicitarTemplatesListaBio();
                    SCRLog.LogDebug(ClassName, $"Retorno da coleta da lista de digitais {result}");
                    Thread.Sleep(300);
                } while (result == (int)RetSolicitarTemplatesListaBioEnum.AGUARDANDO ||
                         result == -1);

                fb = RetSolicitarTemplatesListaBio.GetFeedback(result);
                SCRLog.LogDebug(ClassName, $"CTB - {fb.Message} - Status: {fb.Status}");

                // On a failed request every line without a stored feedback gets this one, so a
                // failure in the first call also settles the lines the retry would have covered.
                if (fb.Status != 0)
                {
                    var retEnum = (RetSolicitarTemplatesListaBioEnum)result;
                    SCRLog.LogError(ClassName, $"Não foi possível coletar as digitais ao REP! {result} - ({retEnum})");
                    var incrementer = 0;
                    lines.ForEach(line =>
                    {
                        incrementer++;
                        if (line != null)
                            AddIfNotExists(linesDescriptions, line, fb);
                        else
                            SCRLog.LogError(ClassName, $"A linha { incrementer } do arquivo de comando CTB estava nula para detalhar o retorno do comando!");
                    });
                }
                else
                {
                    var quantity = sdkv4.LerQtdeListaBio();

                    if (quantity > 0)
                    {
                        for (int i = 0; i < quantity; i++)
                        {
                            fb = RetLerPosicaoListaBio.GetFeedback(sdkv4.LerPosicaoListaBio(i));
                            SCRLog.LogDebug(ClassName, $"CTB - {fb.Message}. Status: {fb.Status}");
                            var pis = sdkv4.LerPis();
                            // A PIS counts as returned even when its position failed, so only
                            // people missing from the results are retried.
                            returnedPis.Add(pis);

                            if (fb.Status != 0)
                            {
                                SCRLog.LogDebug(ClassName, $"Não foi possível obter os templates do colaborador de PIS {pis} da posição {i} da lista de biometrias coletadas do REP.");
                                var retEnum = (RetEnviarListaBioEmpregadosEnum)result;
                                SCRLog.LogError(ClassName, $"Não foi possível coletar as digitais da posição {i} da lista de biometrias do REP! {result} - ({retEnum})");

                                // Exact match first; a 12-digit result then tries again without
                                // its first digit, so "912345678901" looks for "12345678901".
                                CommandCTBLine currentLine = lines.Find(x => x.NroPIS.Equals(pis));

                                // Caso o PIS venha com 12 dígitos retirar o primeiro dígito e buscar novamente para encontrar o PIS do equipamento
                                if (currentLine == null
                                    && pis.Length == 12)
                                {
                                    pis = pis.Substring(1);

                                    currentLine = lines.Find(x => x.NroPIS.Equals(pis));
                                }

                                if (currentLine != null)
                                {
                                    SCRLog.LogDebug(ClassName, "PIS - " + pis + ".");
                                    AddIfNotExists(linesDescriptions, currentLine, fb);
                                }
                                else
                                    SCRLog.LogError(ClassName, "A linha do arquivo de comando CTB estava nula para detalhar o retorno do comando!");
                            }
                            else
                            {
                                try
                                {
                                    SCRLog.LogDebug(ClassName, $"Lendo a posição {i} da lista de biometrias do SDK. Nessa posição estãos as digitais do PIS \"{pis}\"");
                                    string template1 = sdkv4.LerTemplate();
                                    string template2 = string.Empty;
                                    // Template_2 is read only when the firmware's first digit is 3
                                    // or more, and is emptied when it equals Template_1 ignoring
                                    // case.
                                    if (ValidateFirmwareVersion(rep.VersaoFW, 3))
                                    {
                                        template2 = sdkv4.LerTemplate2();
                                        // O template 2 é descartado quando igual ao template 1
                                        if (!template2.Equals(template1, StringComparison.InvariantCultureIgnoreCase))
                                        {
                                            SCRLog.LogDebug(ClassName, $"Adicionando o Template 2 à lista!");
                                        }
                                        else
                                        {
                                            SCRLog.LogDebug(ClassName, $"Template 2 ignorado pois é igual ao Template 1");
                                            template2 = string.Empty;
                                        }
                                    }

                                    CommandCTBLine currentLine = lines.Find(x => x.NroPIS.Equals(pis));

                                    // Caso o PIS venha com 11 dígitos colocar o primeiro dígito e buscar novamente para encontrar o PIS do equipamento
                                    if (currentLine == null
                                        && pis.Length == 11)
                                    {
                                        // Exact match first; an 11-digit result then tries again
                                        // with "9" in front, which finds lines stored with the
                                        // prefixed form.
                                        pis = $"9{pis}";

                                        currentLine = lines.Find(x => x.NroPIS.Equals(pis));
                                    }

                                    if (currentLine != null)
                                    {
                                        SCRLog.LogDebug(ClassName, "PIS - " + pis + ".");
                                        // Templates are written back uppercased into the matched
                                        // line, which becomes the copy's output.
                                        currentLine.Template_1 = template1.ToUpper();
                                        SCRLog.LogDebug(ClassName, $"CTB - Template 1 -> [" + currentLine.Template_1 + "]");

                                        currentLine.Template_2 = template2.ToUpper();
                                        SCRLog.LogDebug(ClassName, $"CTB - Template 2 -> [" + currentLine.Template_2 + "]");

                                        AddIfNotExists(linesDescriptions, currentLine, fb);
                                    }
                                    else
                                        SCRLog.LogWarn(ClassName, $"A linha { i + 1 } do arquivo de comando CTB não foi encontrada para registrar erros no campo de descrição de erro!");
                                }
                                catch (Exception ex)
                                {
                                    SCRLog.LogError(ClassName, $"Exceção ao tentar copiar as digitais! {ex}");
                                }
                            }
                        }
                    }
                }

                // Retorna a lista de PIS cujos templates não foram retornados pelo REP
                return allRepBiometrics.Except(returnedPis).Distinct().ToList();
            }
        }

        /// <summary>
        /// Reads every PIS with templates from the REP through the older SDK object and returns a
        /// map from each PIS to its one or two templates. Any status 1 from the template request or
        /// the position read returns whatever has been gathered so far.
        /// </summary>
        public static Dictionary<string, List<string>> VerificarBiometria(InnerRep rep)
        {
            var sdkv4 = DefaultRepManager.GetSDKInstance(rep);
            Dictionary<string, List<string>> dicRepTemplates = new Dictionary<string, List<string>>();
            List<string> repEmployees = new List<string>();
            int result = sdkv4.SolicitarListaBioEmpregados();
            IntfFeedback fb;

            // LerQtdeListaBio is called again on every iteration as the loop bound.
            for (int i = 0; i < sdkv4.LerQtdeListaBio(); i++)
            {
                sdkv4.LerPosicaoListaBio(i);
                repEmployees.Add(sdkv4.LerPis());
            }

            // Caso exista algum funcionario
            if (repEmployees.Count() > 0)
            {
                // The list is initialized once, then one PIS is added per iteration, so the
                // request at index i sends i + 1 people and position i is the one just added.
                sdkv4.InicializarListaBio();

                for (int i = 0; i < repEmployees.Count(); i++)
                {
                    List<string> currentTemplates = new List<string>();

                    sdkv4.IncluirPisEmpregadoListaBio(repEmployees[i]);

                    fb = RetSolicitarTemplatesListaBio.GetFeedback(sdkv4.SolicitarTemplatesListaBio());
                    if (fb.Status == 1)
                    {
                        return dicRepTemplates;
                    }

                    fb = RetLerPosicaoListaBio.GetFeedback(sdkv4.LerPosicaoListaBio(i));
                    if (fb.Status == 1)
                    {
                        return dicRepTemplates;
                    }

                    string template1 = sdkv4.LerTemplate();
                    currentTemplates.Add(template1);

                    if (ValidateFirmwareVersion(rep.VersaoFW, 3))
                    {
                        string template2 = sdkv4.LerTemplate2();
                        // Template_2 is kept when it differs from Template_1 under an exact,
                        // case-sensitive comparison, unlike the case-insensitive checks elsewhere.
                        if (!template2.Equals(template1))
                        {
                            currentTemplates.Add(template2);
                            SCRLog.LogDebug(ClassName, "Adicionando o Template 2 à lista");
                        }
                        else
                            SCRLog.LogDebug(ClassName, "Ignorando o Template 2 pois é igual ao Template 1");
                    }

                    dicRepTemplates.Add(repEmployees[i], currentTemplates);
                }
            }

            return dicRepTemplates;
        }

        /// <summary>
        /// Adds one error return line with NSR and type "-1" and a message naming the NSR and the
        /// return code; the list is changed in place.
        /// </summary>
        private static void ReturnError(int ret, CommandCCMLine line, ref List<CommandCCMReturnLine> returnLines, int currentNSR)
        {
            returnLines.Add(new CommandCCMReturnLine(line.NroFabricacao, "-1", "-1", string.Format("Falha durante o processamento do arquivo. Nsr: {0}. Cód. retorno: {1}", currentNSR, ret)));
        }

        /// <summary>
        /// Polls LerStatusColeta every 15 ms while it reports Solicitada, up to maxAttempts polls,
        /// and leaves the last status in stateCollect. The type test is exact, so an object of any
        /// other type, derived types included, is not polled and stateCollect keeps its previous
        /// value. With maxAttempts 1000 the sleeps add up to about 15 seconds.
        /// </summary>
        private static void GetDataCollectUntilNotWait(object sdk, ref int stateCollect, ref int attempts, int maxAttempts)
        {
            if (sdk.GetType() == typeof(InnerRepPlusSDK))
            {
                var sdkv4 = (InnerRepPlusSDK)sdk;
                // The counter restarts at zero on each call, so the limit applies per status check
                // and not across a whole collection.
                attempts = 0;

                // Aguarda enquanto a coleta estiver pendente
                stateCollect = sdkv4.LerStatusColeta();

                while (stateCollect == (int)InnerRepPlusSDK.RetLerStatusColetaEnum.Solicitada 
                    && attempts < maxAttempts)
                {
                    Thread.Sleep(15);

                    stateCollect = sdkv4.LerStatusColeta();

                    attempts++;
                }
            }
            else if (sdk.GetType() == typeof(InnerRepPlus_V5))
            {
                var sdkv5 = (InnerRepPlus_V5)sdk;
                attempts = 0;

                // Aguarda enquanto a coleta estiver pendente
                stateCollect = sdkv5.LerStatusColeta();

                while (stateCollect == (int)InnerRepPlusSDK.RetLerStatusColetaEnum.Solicitada 
                    && attempts < maxAttempts)
                {
                    Thread.Sleep(15);

                    stateCollect = sdkv5.LerStatusColeta();

                    attempts++;
                }
            }
        }

        // Adiciona o valor ao dicionário somente se a chave ainda não existir
        private static void AddIfNotExists<TKey, TValue>(Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            // Relies on the key type's equality; the first value stored for a key is never
            // replaced, which is why callers store refusals before results and timeouts.
            if (!dict.ContainsKey(key))
                dict.Add(key, value);
        }
    }
}
