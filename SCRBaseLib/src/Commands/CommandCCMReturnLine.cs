/*
 * Holds one reply line for a CCM command. GetValue renders it as
 * RetNroFabricacao|NSR|TipoRegistro|Registro in constructor order, and a null field renders as an
 * empty slot.
 */
namespace SCRBaseLib.Lorvatec.Commands {
    public class CommandCCMReturnLine : ICommandReturnLine {
        public string RetNroFabricacao { get; set; }
        public string NSR { get; set; }
        public string TipoRegistro { get; set; }
        public string Registro { get; set; }

        public CommandCCMReturnLine(string retNroFabricacao, string nsr, string tipoRegistro, string registro) {
            RetNroFabricacao = retNroFabricacao;
            NSR = nsr;
            TipoRegistro = tipoRegistro;
            Registro = registro;
        }

        public string GetValue() {
            return
                RetNroFabricacao + "|" +
                NSR + "|" +
                TipoRegistro + "|" +
                Registro;
        }
    }
}
