/*
 * Parses the CLI command. Through UpdatableObject cast to AbstractRepManager, it exposes the pause
 * time, the version strings and the implemented command names that CommandCLIReceiver uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SCRBaseLib.Lorvatec.Core;

namespace SCRBaseLib.Lorvatec.Commands {
    class CommandCLI : AbstractCommand {
        public static string TipoComandoName = "CLI";
        public static int ParamsPerLine = 2;

        public CommandCLI() {}

        public CommandCLI(String fileName, ICommandReceiver receiver) : base( fileName, receiver ) {}

        protected override string GetTipoComando() {
            return TipoComandoName;
        }

        protected override int GetParamsPerLine() {
            return ParamsPerLine;
        }

        /// <summary>
        /// Only the second field is kept, as TempoPausa. Nothing here reads the first field, though
        /// the line still needs exactly two fields.
        /// </summary>
        protected override AbstractCommandLine BuildLine(string[] lParams) {
            
            CommandCLILine cmdLine = new CommandCLILine();
            cmdLine.ProcOK = true;
            cmdLine.TempoPausa = lParams[1];
            
            return cmdLine;
        }


        protected override AbstractCommandLine BuildFailedLine(string[] lParams, string message) {
            CommandCLILine cmdLine = new CommandCLILine();
            cmdLine.ProcOK = false;
            
            return cmdLine;
        }

        /// <summary>
        /// These accessors cast UpdatableObject, so they work only after Execute has set it to an
        /// AbstractRepManager. Any other object throws InvalidCastException.
        /// </summary>
        public void UpdateTempoPausa(int tempoPausa) {
            ((AbstractRepManager)UpdatableObject).TempoPausa = tempoPausa;
        }

        public String GetVersaoDoc() {
            return ((AbstractRepManager)UpdatableObject).GetVersaoDoc();
        }
        
        public String GetVersaoBase() {
            return ((AbstractRepManager)UpdatableObject).GetVersaoBase();
        }

        /// <summary>
        /// The command list is the key set of receiversDictionary, copied by ToList into a new
        /// list, so later changes to the dictionary do not alter it.
        /// </summary>
        public List<String> GetImplementedCommands() {
            return ((AbstractRepManager)UpdatableObject).receiversDictionary.Keys.ToList<String>();
        }

    }

    class CommandCLILine : AbstractCommandLine {
        public string TempoPausa  {get; set;}
       
    }
}
