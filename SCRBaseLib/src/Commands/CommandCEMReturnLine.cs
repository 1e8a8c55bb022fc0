/*
 * Reply for one CEM line, with the same three-field layout as the CDH reply. GetValue emits
 * RetNroFabricacao|RetStatus|RetDescrErro, and any null field is written as an empty slot between
 * the pipes.
 */
namespace SCRBaseLib.Lorvatec.Commands
{
    public class CommandCEMReturnLine : ICommandReturnLine
    {
        public string RetNroFabricacao { get; set; }
        public string RetStatus { get; set; }
        public string RetDescrErro { get; set; }

        public CommandCEMReturnLine(string retNroFabricacao, string retStatus, string retDescrErro)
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
