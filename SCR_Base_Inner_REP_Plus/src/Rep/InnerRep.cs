/*
 * Holds one device's identity, connection settings, last reported status and its queue of pending
 * commands, and serves as the command processor for that device. The constructor and Update set
 * the four connection fields that DefaultRepManager reads when building an SDK. Update leaves the
 * queue and status fields as they are. StartProcessingCmds reports whether a connection test
 * succeeds, and the two NSR helpers give starting points for record collection.
 */
using System.Collections.Generic;
using SCRBaseLib.Lorvatec.Commands;
using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Enumerators;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public class InnerRep: SCRBaseLib.Lorvatec.Rep.IRep, SCRBaseLib.Lorvatec.Commands.ICommandProcessor
    {
        public string NumSerie { get; set; }
        public string CpfResponsavel { get; set; }
        public string EnderecoIP { get; set; }
        public string PortaComunicacao { get; set; }
        public Queue<AbstractCommand> CmdQueue { get; set; }
        public string CommunicationKey { get; set; }
        public string TipoBiometria { get; set; }
        public string ModeloBiometricoSDK { get; set; }
        public string VersaoFW { get; set; }
        public DeviceVersion DeviceVersion { get; set; }
        public string StatusREP { get; set; }
        public string StatusImpressora { get; set; }
        public string QuantidadePapel { get; set; }
        public string UltimoNsrColetado { get; set; }
        public int UltimoNsrSolicitado { get; set; }
        public string TipoRegistroUltimoNsr { get; set; }

        public static string DefaultCommunicationKey = "**AUTENTICACAO**";
        /// <summary>
        /// Port used by DefaultRepManager when a device has none configured; it is written back
        /// onto the device.
        /// </summary>
        public static int DefaultCommunicationPort = 51000;
        

        public InnerRep(string numSerie, string cpfResp, string ip, string porta, string communicationKey)
        {
            NumSerie = numSerie;
            CpfResponsavel = cpfResp;
            EnderecoIP = ip;
            PortaComunicacao = porta;
            CommunicationKey = communicationKey;
            // Each device starts with its own empty command queue.
            CmdQueue = new Queue<AbstractCommand>();
        }

        public CommandStatus StartProcessingCmds()
        {
            // Any non-zero connection status reports ERROR, and the manager then drops the queue.
            IntfFeedback fb = InnerRepIntf.TryTheConnection(this, false);
            return fb.Status == 0 ? CommandStatus.SUCCESS : CommandStatus.ERROR;
        }

        /// <summary>
        /// Has no body, so stopping leaves the device, its queue and its fields untouched.
        /// </summary>
        public void StopProcessingCmds()
        {
            
        }

        public void Update(string cpfResp, string ip, string porta, string communicationKey)
        {
            CpfResponsavel = cpfResp;
            EnderecoIP = ip;
            PortaComunicacao = porta;
            CommunicationKey = communicationKey;           
        }

        /// <summary>
        /// Returns the stored last collected NSR when one is set, else nsrInicial. Null with
        /// nsrInicial 5 gives 5, and "120" gives 120. An empty or non-numeric string makes
        /// int.Parse throw.
        /// </summary>
        public int getUltimoNsrColetado(int nsrInicial)
        {
            int nsr = nsrInicial;

            if (UltimoNsrColetado != null)
            {
                nsr = int.Parse(UltimoNsrColetado);
            }
            return nsr;
        }

        public int getUltimoNsrSolicitado()
        {
            // Negative values become 0: -3 gives 0, and 7 gives 7.
            return UltimoNsrSolicitado > 0 ? UltimoNsrSolicitado : 0;
        }

    }
}
