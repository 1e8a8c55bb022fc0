/*
 * Reply for one CSP line, with the same shape as the other status replies. GetValue returns
 * RetNroFabricacao|RetStatus|RetDescrErro, and null fields become empty slots rather than the text
 * null.
 */
namespace SCRBaseLib.Lorvatec.Commands
{
    public class CommandCSPReturnLine : ICommandReturnLine
    {
        public string RetNroFabricacao { get; set; }
        public string RetStatus { get; set; }
        public string RetDescrErro { get; set; }

        public CommandCSPReturnLine(string retNroFabricacao, string retStatus, string retDescrErro)
        {
            RetNroFabricacao = retNroFabricacao;
            RetStatus = retStatus;
            RetDescrErro = retDescrErro;
        }

        public string GetValue()
        {
            return
                RetNroFabricacao + "|" +
                RetStatus + "|" +
                RetDescrErro;
        }

    }
}
