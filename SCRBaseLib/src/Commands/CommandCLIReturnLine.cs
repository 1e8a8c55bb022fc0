/*
 * Reply line for CLI, rendered as RetVersaoBase|RetTipoComando. CommandCLIReceiver fills it either
 * with a version and a command name, or with a version and an empty name.
 */
namespace SCRBaseLib.Lorvatec.Commands {
    class CommandCLIReturnLine : ICommandReturnLine {
        public string RetVersaoBase  {get; set;}
        public string RetTipoComando {get; set;}
        
        public CommandCLIReturnLine(string retVersaoBase, string retTipoComando) {
            RetVersaoBase = retVersaoBase;
            RetTipoComando = retTipoComando;
        }
        
        public string GetValue() {
            return
                RetVersaoBase + "|" +
                RetTipoComando;
        }

    }
}
