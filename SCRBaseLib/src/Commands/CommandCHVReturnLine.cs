/*
 * Reply for one CHV line. GetValue emits RetNroFabricacao|RetStatus|RetDescrErro, three fields and
 * two pipes, and a null field is written as an empty slot.
 */
namespace SCRBaseLib.Lorvatec.Commands
{
    public class CommandCHVReturnLine : ICommandReturnLine
    {
        public string RetNroFabricacao { get; set; }
        public string RetStatus { get; set; }
        public string RetDescrErro { get; set; }

        public CommandCHVReturnLine(string retNroFabricacao, string retStatus, string retDescrErro)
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
