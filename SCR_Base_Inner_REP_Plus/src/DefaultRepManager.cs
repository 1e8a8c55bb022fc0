/*
 * Sets up the device communication SDK for one InnerRep at a time, and gives the service framework
 * this base's code, versions and command receivers. GetSDKInstance and GetSDKV5Instance follow the
 * same path. Each creates a new SDK object, hands it the responsible CPF, IP address and key,
 * fills in a missing port, sets the network mode from config.xml, then sets either an inbound
 * listener or an outbound port. Both keep the SDK and the latest feedback in static fields shared
 * by every caller, so each call replaces what the previous one left, and GetErrorFeedback reports
 * whatever the last call wrote.
 */
using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep;
using SCRBaseLib.Lorvatec.Core;
using Sdk_Inner_Rep;
using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Receivers;
using SCRBaseLib.Lorvatec.Logs;
using SCRBaseLib.Lorvatec.Commands;
using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Utils;
using System;
using System.Reflection;
using System.Windows.Forms;
using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Enumerators;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base
{
    public class DefaultRepManager : AbstractRepManager
    {

        /// <summary>
        /// Holds the SDK built by the most recent GetSDKInstance call; each call replaces it, as
        /// GetSDKV5Instance does for sdk5.
        /// </summary>
        public static InnerRepPlusSDK sdk;
        public static InnerRepPlus_V5 sdk5;

        static readonly string ClassName = typeof(DefaultRepManager).FullName;
        public static string CodigoBase = "INNER";
        /// <summary>
        /// Read from the running assembly, so the reported version follows the build.
        /// </summary>
        public static string VersaoBase = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        public static string VersaoDoc = "1.2.0";
        /// <summary>
        /// Feedback of the latest parameter setup or port failure; null until one of the GetSDK
        /// methods has run.
        /// </summary>
        public static IntfFeedback fb = null;

        public override string GetCodigoBase()
        {
            return CodigoBase;
        }

        public override string GetVersaoBase()
        {
            return VersaoBase;
        }

        public override string GetVersaoDoc()
        {
            return VersaoDoc;
        }

        /// <summary>
        /// Binds the type name of each of the eight command kinds to a new receiver instance
        /// through the base class's RegisterReceiver.
        /// </summary>
        public override void RegisterRepCommandsReceivers()
        {
            RegisterReceiver(CommandREP.TipoComandoName, new CommandREPReceiver());
            RegisterReceiver(CommandCFN.TipoComandoName, new CommandCFNReceiver());
            RegisterReceiver(CommandCEM.TipoComandoName, new CommandCEMReceiver());
            RegisterReceiver(CommandCCM.TipoComandoName, new CommandCCMReceiver());
            RegisterReceiver(CommandCDH.TipoComandoName, new CommandCDHReceiver());
            RegisterReceiver(CommandCHV.TipoComandoName, new CommandCHVReceiver());
            RegisterReceiver(CommandCSP.TipoComandoName, new CommandCSPReceiver());
            RegisterReceiver(CommandCTB.TipoComandoName, new CommandCTBReceiver());
        }
      
        /// <summary>
        /// Returns null when the port can't be applied in inbound mode, or under the outbound rule
        /// below, so callers must check for null before using the SDK.
        /// </summary>
        public static InnerRepPlusSDK GetSDKInstance(InnerRep rep)
        {
            sdk = new InnerRepPlusSDK();

            // The parameters feedback is stored here first, because a failing port check later may
            // replace fb.
            fb = RetDefinirParametrosComunicacao.GetFeedback(sdk.DefinirParametrosComunicacao(rep.CpfResponsavel, rep.EnderecoIP, rep.CommunicationKey));

            // An empty port falls back to InnerRep.DefaultCommunicationPort, and the fallback is
            // written back onto the device object.
            if (string.IsNullOrEmpty(rep.PortaComunicacao))
                rep.PortaComunicacao = InnerRep.DefaultCommunicationPort.ToString();

            int modoRede = Util.GetModoRede();
            int status = sdk.DefinirModeloRede(modoRede);
            SCRLog.LogDebug(ClassName, $"DefinirModeloRede - REP {rep.NumSerie} - Modelo: {modoRede} (0=Local, 1=Remota), Status: {status}.");


            // When config sets repIniciaConexao to S, the device opens the connection. The port
            // becomes a listening port and the wait time is three times the listener time: a
            // configured 10 is raised to 15, and the wait becomes 45.
            if (Util.GetRepIniciaConexao())
            {
                if (ValidatePort(rep.PortaComunicacao, sdk.DefinirPortaComunicacao))
                {
                    SCRLog.LogInfo(ClassName, $"DefinirRepIniciaConexao - REP {rep.NumSerie} - Porta: {rep.PortaComunicacao}, Tempo do Listener: {Util.GetTempoRepIniciaConexao()}");
                    // int.Parse can't fail here, because ValidatePort has just parsed the same
                    // string successfully.
                    sdk.DefinirRepIniciaConexao(int.Parse(rep.PortaComunicacao), Util.GetTempoRepIniciaConexao());
                    sdk.DefinirTempoEsperaConexao(Util.GetTempoRepIniciaConexao() * 3);
                }
                else
                    return null;
            }
            else
            {
                // In outbound mode, null is returned only when the port is unusable and the
                // feedback of the communication parameters, kept before ValidatePort replaces
                // it, is not status 1.
                IntfFeedback fbParametros = fb;
                if (!ValidatePort(rep.PortaComunicacao, sdk.DefinirPortaComunicacao) && !(fbParametros.Status == 1))
                    return null;
            }

            return sdk;
        }
        /// <summary>
        /// Same setup as GetSDKInstance but on the V5 SDK, with one difference in inbound mode.
        /// </summary>
        public static InnerRepPlus_V5 GetSDKV5Instance(InnerRep rep)
        {
            sdk5 = new InnerRepPlus_V5();

            fb = RetDefinirParametrosComunicacao.GetFeedback(sdk5.DefinirParametrosComunicacao(rep.CpfResponsavel, rep.EnderecoIP, rep.CommunicationKey));

            if (string.IsNullOrEmpty(rep.PortaComunicacao))
                rep.PortaComunicacao = InnerRep.DefaultCommunicationPort.ToString();

            int status = sdk5.DefinirModeloRede(Util.GetModoRede());
            SCRLog.LogDebug(ClassName, $"DefinirModeloRede - REP {rep.NumSerie} - Modelo: {Util.GetModoRede()} (0=Local, 1=Remota), Status: {status}.");

            if (Util.GetRepIniciaConexao())
            {
                if (ValidatePort(rep.PortaComunicacao, sdk5.DefinirPortaComunicacao))
                {
                    SCRLog.LogInfo(ClassName, $"DefinirRepIniciaConexao - REP {rep.NumSerie} - Porta: {rep.PortaComunicacao}, Tempo do Listener: {Util.GetTempoRepIniciaConexao()}");
                    // Here the tripled time, 45 for a configured 10, is passed as the listener
                    // time itself, and no separate wait time is set.
                    sdk5.DefinirRepIniciaConexao(int.Parse(rep.PortaComunicacao), Util.GetTempoRepIniciaConexao() * 3);
                }
                else
                    return null;
            }
            else
            {
                IntfFeedback fbParametros = fb;
                if (!ValidatePort(rep.PortaComunicacao, sdk5.DefinirPortaComunicacao) && !(fbParametros.Status == 1))
                    return null;
            }
            return sdk5;
        }
        /// <summary>
        /// Returns true only for a non-empty integer string, and applies that port through
        /// definirPorta, the setter of the SDK being set up, as a side effect. A non-numeric port
        /// overwrites fb with status 1; an empty port leaves fb unchanged.
        /// </summary>
        private static bool ValidatePort(string port, Action<int> definirPorta)
        {
            if (!string.IsNullOrEmpty(port))
            {
                if (int.TryParse(port, out int portInt))
                {
                    definirPorta(portInt);
                    return true;
                }
                else
                {
                    fb = new IntfFeedback() { Status = 1, Message = "Não possivel definir os parâmetros de comunicação" };
                    return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Returns the shared fb, so it reflects only the most recent GetSDK call, whichever device
        /// that was for; null before the first call.
        /// </summary>
        public static IntfFeedback GetErrorFeedback()
        {
            return fb;
        }
    }
}
