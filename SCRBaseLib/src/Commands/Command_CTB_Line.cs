/*
 * Parses CTB lines of eleven fields, each carrying identifiers and three template fields.
 * GetRepInstance gives receivers the target device.
 */
using System;
using SCRBaseLib.Lorvatec.Rep;

namespace SCRBaseLib.Lorvatec.Commands
{
    public class CommandCTB : AbstractCommand
    {
		public const string TipoComandoName = "CTB";
        public const int ParamsPerLine = 11;

        public CommandCTB() { }

        public CommandCTB(String fileName, ICommandReceiver receiver) : base( fileName, receiver ) {}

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

            // Position 7 is Cpf and positions 8 to 10 are the templates, unlike CFN, where Cpf is
            // last at 13. A line with other than eleven fields never reaches this method.
            CommandCTBLine cmdLine = new CommandCTBLine();
            cmdLine.ProcOK = true;
            cmdLine.NroFabricacao = lParams[0];
            cmdLine.Sequencia = lParams[1];
            cmdLine.Operacao = lParams[2];
            cmdLine.NroPIS = lParams[3];
            cmdLine.CodFuncionario = lParams[4];
            cmdLine.TipoBiometria = lParams[5];
            cmdLine.NroBiometria = lParams[6];
            cmdLine.Cpf = lParams[7];
            cmdLine.Template_1 = lParams[8]; 
            cmdLine.Template_2 = lParams[9];
            cmdLine.Template_3 = lParams[10];
            return cmdLine;
        }

        protected override AbstractCommandLine BuildFailedLine(string[] lParams, string message) {
            CommandCTBLine cmdLine = new CommandCTBLine();
            cmdLine.ProcOK = false;
            cmdLine.DescrErro = message;

            return cmdLine;
        }

		/// <summary>
		/// CommandREP and CommandCLI cast UpdatableObject to AbstractRepManager, but CTB expects
		/// Execute to have received a single IRep. Anything else throws InvalidCastException here.
		/// </summary>
		public IRep GetRepInstance() {
            return (IRep)base.UpdatableObject;
        }
    }

    /// <summary>
    /// Holds the template text as read, with no length or format check during parsing.
    /// </summary>
    public class CommandCTBLine : AbstractCommandLine
    {
        public string NroFabricacao { get; set; }
        public string Sequencia { get; set; }
        public string Operacao { get; set; }
        public string NroPIS { get; set; }
        public string CodFuncionario { get; set; }
        public string TipoBiometria { get; set; }
        public string NroBiometria { get; set; }
        public string Cpf { get; set; }
        public string Template_1 { get; set; }
        public string Template_2 { get; set; }
        public string Template_3 { get; set; }

    }
}
