/*
 * Reply for one CFN line. GetValue writes RetNroFabricacao, Sequencial, RetStatus and RetDescrErro
 * in that order, joined by pipes, so each reply echoes a Sequencial value next to its status. A
 * null field becomes an empty slot.
 */
namespace SCRBaseLib.Lorvatec.Commands
{
    public class CommandCFNReturnLine : ICommandReturnLine
    {
        public string RetNroFabricacao { get; set; }
        public string Sequencial { get; set; }
        public string RetStatus { get; set; }
        public string RetDescrErro { get; set; }

        public CommandCFNReturnLine(string retNroFabricacao, string sequencial, string retStatus, string retDescrErro)
        {
            RetNroFabricacao = retNroFabricacao;
            Sequencial = sequencial;
            RetStatus = retStatus;
            RetDescrErro = retDescrErro;
        }

        public string GetValue()
        {
            return
                RetNroFabricacao + "|" +
                Sequencial + "|" +
                RetStatus + "|" +
                RetDescrErro;
        }

    }
}
