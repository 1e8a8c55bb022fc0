/*
 * Parses REP lines of nine fields, one line per device. It also lets the receiver reach the
 * manager's rep dictionary, so the device list can be made to match the file.
 */
using System;
using System.Collections.Generic;
using SCRBaseLib.Lorvatec.Core;
using SCRBaseLib.Lorvatec.Rep;

namespace SCRBaseLib.Lorvatec.Commands
{
    public class CommandREP : AbstractCommand
    {
        public static string TipoComandoName = "REP";
        public static int ParamsPerLine = 9;

        public CommandREP() { }

        public CommandREP(String fileName, ICommandReceiver receiver) : base( fileName, receiver ) {}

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
            
            // The nine positional fields map in order from NroFabricacao to Senha. NroFabricacao
            // is the value AbstractCommandREPReceiver compares with the dictionary keys.
            CommandREPLine cmdLine = new CommandREPLine();
            cmdLine.ProcOK = true;
            cmdLine.NroFabricacao = lParams[0];
            cmdLine.EnderecoComunic = lParams[1];
            cmdLine.PortaComunic = lParams[2];
            cmdLine.CPFResp = lParams[3];
            cmdLine.EqpBiometrico = lParams[4];
            cmdLine.TipoBiometria = lParams[5];
            cmdLine.VersaoFirmware = lParams[6];
            cmdLine.Login = lParams[7];
            cmdLine.Senha = lParams[8];

            return cmdLine;
        }

        protected override AbstractCommandLine BuildFailedLine(string[] lParams, string message) {
            CommandREPLine cmdLine = new CommandREPLine();
            cmdLine.ProcOK = false;
            cmdLine.DescrErro = message;

            return cmdLine;
        }

        /// <summary>
        /// Returns the manager's own dictionary object rather than a copy, so removals made by the
        /// receiver change the manager's state directly. UpdatableObject must be an
        /// AbstractRepManager.
        /// </summary>
        public Dictionary<string, IRep> GetUpdatableRepDictionary() {
            return ((AbstractRepManager)UpdatableObject).repDictionary;
        }
    }

    /// <summary>
    /// All values stay raw text. PortaComunic is not parsed to a number here.
    /// </summary>
    public class CommandREPLine : AbstractCommandLine
    {
        public string NroFabricacao { get; set; }
        public string EnderecoComunic { get; set; }
        public string PortaComunic { get; set; }
        public string CPFResp { get; set; }
        public string EqpBiometrico { get; set; }
        public string TipoBiometria { get; set; }
        public string PonteiroData { get; set; }
        public string VersaoFirmware { get; set; }
        public string Login { get; set; }
        public string Senha { get; set; }
    }
   
}
