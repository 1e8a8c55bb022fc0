/*
 * Parses CDH lines of two fields, NroFabricacao and TimeOffset, into CommandCDHLine objects.
 * AbstractCommand drives the parsing, and these overrides only supply the type name, the field
 * count and the line builders.
 */
namespace SCRBaseLib.Lorvatec.Commands {
    public class CommandCDH : AbstractCommand {
        public static string TipoComandoName = "CDH";
        public static int ParamsPerLine = 2;

        public CommandCDH() {}

        public CommandCDH(string fileName, ICommandReceiver receiver) : base(fileName, receiver) {}

        protected override string GetTipoComando() {
            return TipoComandoName;
        }

        protected override int GetParamsPerLine() {
            return ParamsPerLine;
        }

        protected override AbstractCommandLine BuildLine(string[] lParams) {

            // TimeOffset stays raw text and nothing here checks its format, so any two-field line
            // counts as ProcOK.
            CommandCDHLine cmdLine = new CommandCDHLine();
            cmdLine.ProcOK = true;
            cmdLine.NroFabricacao = lParams[0];
            cmdLine.TimeOffset = lParams[1];

            return cmdLine;
        }

        /// <summary>
        /// The failed line carries only the message. lParams is not read, so no NroFabricacao is
        /// kept.
        /// </summary>
        protected override AbstractCommandLine BuildFailedLine(string[] lParams, string message) {
            CommandCDHLine cmdLine = new CommandCDHLine();
            cmdLine.ProcOK = false;
            cmdLine.DescrErro = message;

            return cmdLine;
        }

    }

    public class CommandCDHLine : AbstractCommandLine {
        public string NroFabricacao { get; set; }
        public string TimeOffset { get; set; }
    }
}
