/*
 * Parses CSP lines of four fields, NroFabricacao, CodigoSupervisor, SenhaSupervisor and NroPis,
 * into CommandCSPLine objects.
 */
using System;

namespace SCRBaseLib.Lorvatec.Commands
{
    public class CommandCSP : AbstractCommand
    {
        public static string TipoComandoName = "CSP";
        public static int ParamsPerLine = 4;

        public CommandCSP() { }

        public CommandCSP(String fileName, ICommandReceiver receiver): base( fileName, receiver ) {}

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
            
            // Values are copied by position without checks. The base class writes parsed lines to
            // its debug log only for CFN files, so these values are not logged there.
            CommandCSPLine cmdLine = new CommandCSPLine();
            cmdLine.ProcOK = true;
            cmdLine.NroFabricacao = lParams[0];
            cmdLine.CodigoSupervisor = lParams[1];
            cmdLine.SenhaSupervisor = lParams[2];
            cmdLine.NroPis = lParams[3];

            return cmdLine;
        }

        /// <summary>
        /// A failed line keeps only ProcOK false and the message.
        /// </summary>
        protected override AbstractCommandLine BuildFailedLine(string[] lParams, string message) {
            CommandCSPLine cmdLine = new CommandCSPLine();
            cmdLine.ProcOK = false;
            cmdLine.DescrErro = message;

            return cmdLine;
        }

    }

    public class CommandCSPLine : AbstractCommandLine
    {
        public string NroFabricacao { get; set; }
        public string CodigoSupervisor { get; set; }
        public string SenhaSupervisor { get; set; }
        public string NroPis { get; set; }
    }
}
