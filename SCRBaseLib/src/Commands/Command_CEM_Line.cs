/*
 * Parses CEM lines of six fields into CommandCEMLine objects. AbstractCommand handles reading the
 * file and checking the field count.
 */
using System;

namespace SCRBaseLib.Lorvatec.Commands
{
    public class CommandCEM : AbstractCommand
    {
        public static string TipoComandoName = "CEM";
        public static int ParamsPerLine = 6;

        public CommandCEM() { }

        public CommandCEM(String fileName, ICommandReceiver receiver) : base( fileName, receiver ) {}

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

            // The six positional fields are NroFabricacao, TipoDocumento, CnpjCpf, RazaoSocial,
            // Endereco and CEI. Only the field count is checked, so empty values still produce a
            // ProcOK line.
            CommandCEMLine cmdLine = new CommandCEMLine();
            cmdLine.ProcOK = true;
            cmdLine.NroFabricacao = lParams[0];
            cmdLine.TipoDocumento = lParams[1];
            cmdLine.CnpjCpf = lParams[2];
            cmdLine.RazaoSocial = lParams[3];
            cmdLine.Endereco = lParams[4];
            cmdLine.CEI = lParams[5];

            return cmdLine;
        }

        /// <summary>
        /// Leaves every data field null and keeps only the message. lParams is not read.
        /// </summary>
        protected override AbstractCommandLine BuildFailedLine(string[] lParams, string message)
        {
            CommandCEMLine cmdLine = new CommandCEMLine();
            cmdLine.ProcOK = false;
            cmdLine.DescrErro = message;

            return cmdLine;
        }

    }

    /// <summary>
    /// Plain holder for the parsed CEM values. Receivers read these and add replies to
    /// ReturnLinesList.
    /// </summary>
    public class CommandCEMLine : AbstractCommandLine
    {
        public string NroFabricacao { get; set; }
        public string TipoDocumento { get; set; }
        public string CnpjCpf { get; set; }
        public string RazaoSocial { get; set; }
        public string Endereco { get; set; }
        public string CEI { get; set; }
    }
}
