/*
 * Loads a command file into a typed command. The constructor splits the file name into header
 * fields and turns each text line into a line object through the subclass hooks. Execute later
 * passes the loaded command to its receiver and then to ApiInterface.CommandReturn. Subclasses
 * supply only the type name, the expected field count and the two line builders.
 */
using SCRBaseLib.Lorvatec.Interfaces;
using SCRBaseLib.Lorvatec.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using log4net;

namespace SCRBaseLib.Lorvatec.Commands {
    public abstract class AbstractCommand {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected ICommandReceiver Receiver { get; set; }
        /// <summary>
        /// Execute sets this before the receiver runs, and subclass accessors cast it to the object
        /// they expect.
        /// </summary>
        public object UpdatableObject { get; set; }
        public string TipoComando { get; set; }
        public string FileName { get; set; }
        public string BaseCode { get; set; }
        public string RepSerialNumDest { get; set; }
        public string CmdType { get; set; }
        public string SeqNumber { get; set; }
        public string FileDateNTime { get; set; }
        public List<AbstractCommandLine> CmdLines { get; set; }

        public AbstractCommand() { }

        public AbstractCommand(string fileName, ICommandReceiver receiver) {
            // This virtual call runs from the base constructor, before the derived constructor
            // body. It works because each override shown just returns a static value.
            this.TipoComando = GetTipoComando();
			this.Receiver = receiver;
			
			string fileNameNoExtension = fileName.Replace(ApiInterface.SendFileExt, "");
			// The name must split into at least five parts, or the indexing below throws. The
			// parts map in order to BaseCode, RepSerialNumDest, CmdType, FileDateNTime and
			// SeqNumber, and any extra parts are ignored.
			string[] fNameElements = Path.GetFileName(fileNameNoExtension).Split(ApiInterface.FileNameSeparator);

			this.FileName = fileNameNoExtension;
			this.BaseCode = fNameElements[0];
			this.RepSerialNumDest = fNameElements[1];
			this.CmdType = fNameElements[2];
			this.FileDateNTime = fNameElements[3];
			this.SeqNumber = fNameElements[4];

            CmdLines = new List<AbstractCommandLine>();
            IEnumerable<string> reader = File.ReadLines(fileName);
            foreach(string line in reader) {
                string[] lParams = line.Split(ApiInterface.ParamSeparator);
                // A line with the wrong field count is kept as a failed line instead of being
                // skipped. A blank line splits into one field, so it fails here for every command
                // type shown.
                if(lParams.Length != GetParamsPerLine()) {
                    log.Error($"{line} Não é uma linha válida. Qtd params lidos = {lParams.Length} - Qtd params esperados = {GetParamsPerLine()}");
                    log.Debug($"Nome do arquivo que falhou: {fileName}");
                    CmdLines.Add(BuildFailedLine(lParams, "Quantidade inadequadas de parâmetros!"));
                } else {
                    // CFN is detected from the file name's type field, not from TipoComando. Field
                    // 8, which is SenhaTeclado in a CFN line, is masked in the debug log. The
                    // whole list, failed lines included, is re-sorted with ComparatorCFN after
                    // every add.
                    if(this.CmdType.Equals(CommandCFN.TipoComandoName)) {
                        log.Debug(string.Join("|", lParams.Select((param, index) => index == 8 ? "***" : param)));
                        CmdLines.Add( BuildLine(lParams) );
                        ComparatorCFN cfnComparator = new ComparatorCFN();
                        CmdLines.Sort(cfnComparator);
                    } else {
                        CmdLines.Add(BuildLine(lParams));
                    }
                }
            }
        }

        protected abstract string GetTipoComando();
        protected abstract int GetParamsPerLine();
        protected abstract AbstractCommandLine BuildLine(string[] lParams);
        protected abstract AbstractCommandLine BuildFailedLine(string[] lParams, string message);

        /// <summary>
        /// Needs an instance built with the file constructor, because the parameterless one leaves
        /// Receiver null.
        /// </summary>
        public void Execute(object updatableObject) {
            log.Info($"Executando comando do arquivo: {FileName}");
            UpdatableObject = updatableObject;
            this.Receiver.ExecuteCommand( this );
            ApiInterface.CommandReturn(this);
        }

    }

}
