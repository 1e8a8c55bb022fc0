/*
 * Reply line for one REP line, carrying status and error plus four device fields.
 */
namespace SCRBaseLib.Lorvatec.Commands
{
    public class CommandREPReturnLine : ICommandReturnLine
    {
        public string RetNroFabricacao { get; set; }
        public string RetStatus { get; set; }
        public string RetDescrErro { get; set; }
        public string RetModeloBio { get; set; }
        public string RetVersaoFW { get; set; }
        public string RetStatusImpressora { get; set; }
        public string RetQuantidadePapel { get; set; }

        /// <summary>
        /// Status and error come before RetModeloBio, RetVersaoFW, RetStatusImpressora and
        /// RetQuantidadePapel, and GetValue keeps the same order.
        /// </summary>
        public CommandREPReturnLine(string retNroFabricacao, string retStatus, string retDescrErro, 
        string retModeloBio, string retVersaoFW, string retStatusImpressora, string retQuantidadePapel)
        {
            RetNroFabricacao = retNroFabricacao;
            RetStatus = retStatus;
            RetDescrErro = retDescrErro;
            RetModeloBio = retModeloBio;
            RetVersaoFW = retVersaoFW;
            RetStatusImpressora = retStatusImpressora;
            RetQuantidadePapel = retQuantidadePapel;
        }

        /// <summary>
        /// Seven fields joined by six pipes. Null values become empty slots, so a reply with only
        /// the first three fields set ends in four pipes.
        /// </summary>
        public string GetValue()
        {
            return
                RetNroFabricacao + "|" +
                RetStatus + "|" +
                RetDescrErro + "|" +
                RetModeloBio + "|" +
                RetVersaoFW + "|" +
                RetStatusImpressora + "|" +
                RetQuantidadePapel;
        }
    }
}
