/*
 * Parses CHV lines of three fields, NroFabricacao, DataInicial and DataFinal, into CommandCHVLine
 * objects through AbstractCommand's file loop.
 */
using System;

namespace SCRBaseLib.Lorvatec.Commands
{
    public class CommandCHV : AbstractCommand
    {
        public static string TipoComandoName = "CHV";
        public static int ParamsPerLine = 3;

        public CommandCHV() { }

        public CommandCHV(String fileName, ICommandReceiver receiver): base( fileName, receiver ) {}

        protected override string GetTipoComando()
        {
            return TipoComandoName;
        }

        protected override int GetParamsPerLine()
        {
            return ParamsPerLine;
        }

        protected override AbstractCommandLine BuildLine(string[] lParams)
        {

            // The dates are kept as unparsed text. Unlike CommandCCMLine, this line type has no
            // method that reads them.
            CommandCHVLine cmdLine = new CommandCHVLine();
            cmdLine.ProcOK = true;
            cmdLine.NroFabricacao = lParams[0];
            cmdLine.DataInicial = lParams[1];
            cmdLine.DataFinal = lParams[2];

            return cmdLine;
        }

        /// <summary>
        /// Any line whose split count is not three ends up here, with only ProcOK false and the
        /// message set.
        /// </summary>
        protected override AbstractCommandLine BuildFailedLine(string[] lParams, string message) {
            CommandCHVLine cmdLine = new CommandCHVLine();
            cmdLine.ProcOK = false;
            cmdLine.DescrErro = message;

            return cmdLine;
        }

    }

    public class CommandCHVLine : AbstractCommandLine
    {
        public string NroFabricacao { get; set; }
        public string DataInicial { get; set; }
        public string DataFinal { get; set; }
    }
}
