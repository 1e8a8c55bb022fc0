/*
 * Parses CFN lines of fourteen fields into CommandCFNLine objects. For these files,
 * AbstractCommand masks field 8 in its debug log and re-sorts the list with ComparatorCFN after
 * each add.
 */
using System;
using log4net;

namespace SCRBaseLib.Lorvatec.Commands
{
    public class CommandCFN : AbstractCommand
    {
        /// <summary>
        /// AbstractCommand matches this against the file name's type field to turn on the CFN-only
        /// masking and sorting.
        /// </summary>
        public const string TipoComandoName = "CFN";
        public const int ParamsPerLine = 14;

        public CommandCFN() { }

        public CommandCFN(String fileName, ICommandReceiver receiver) : base( fileName, receiver ) {}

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
            
            // Positions 0 to 13 map in order from NroFabricacao to Cpf. Index 8 is SenhaTeclado,
            // the value the base class replaces with *** in its debug log.
            CommandCFNLine cmdLine = new CommandCFNLine();
            cmdLine.ProcOK = true;
            cmdLine.NroFabricacao = lParams[0];
            cmdLine.Sequencial = lParams[1];
            cmdLine.Operacao = lParams[2];
            cmdLine.NroPis = lParams[3];
            cmdLine.NomeFuncionario = lParams[4];
            cmdLine.Cracha = lParams[5];
            cmdLine.Matricula = lParams[6];
            cmdLine.CodFuncionario = lParams[7];
            cmdLine.SenhaTeclado = lParams[8];
            cmdLine.ExigeBiometria = lParams[9];
            cmdLine.CodTeclado = lParams[10];
            cmdLine.CodBarras = lParams[11];
            cmdLine.CodProximidade = lParams[12];
            cmdLine.Cpf = lParams[13];

            return cmdLine;
        }

        /// <summary>
        /// Sequencial stays null on a failed line.
        /// </summary>
        protected override AbstractCommandLine BuildFailedLine(string[] lParams, string message) {
            CommandCFNLine cmdLine = new CommandCFNLine();
            cmdLine.ProcOK = false;
            cmdLine.DescrErro = message;

            return cmdLine;
        }

    }

    public class CommandCFNLine : AbstractCommandLine {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public string NroFabricacao { get; set; }
        public string Sequencial { get; set; }
        public string Operacao { get; set; }
        public string NroPis { get; set; }
        public string NomeFuncionario { get; set; }
        public string Cracha { get; set; }
        public string Matricula { get; set; }
        public string CodFuncionario { get; set; }
        public string SenhaTeclado { get; set; }
        public string ExigeBiometria { get; set; }
        public string CodTeclado { get; set; }
        public string CodBarras { get; set; }
        public string CodProximidade { get; set; }
        public string Cpf { get; set; }

        /// <summary>
        /// Compares Sequencial as text using the current culture, so zero-padded values order
        /// numerically, for example "002" before "010". A null argument returns 1, which places
        /// null first.
        /// </summary>
        public int CompareTo(CommandCFNLine compareCommandCFNLine) {

            if (compareCommandCFNLine == null)
                return 1;

            return this.Sequencial.CompareTo(compareCommandCFNLine.Sequencial);
        }
    }
   
}
