/*
 * Reads the service's settings from config.xml beside the executable and turns them into typed
 * values. It also finds a device's communication key in the keys folder and builds return lines
 * for CTB and CFN commands. Every setting getter goes through CarregarModulos, which loads and
 * parses the whole file again on each call, so a change to the file shows on the next read. Both
 * return-line builders treat a missing feedback as success, with status 0 and an empty message.
 */
using SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep;
using SCRBaseLib.Lorvatec.Commands;
using SCRBaseLib.Lorvatec.Logs;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Utils
{
    class Util
    {
        public const string KeysPath = "/keys/";

        /// <summary>
        /// Returns the first line of the first file in the keys folder whose full path contains the
        /// serial as a substring, so serial 123 also matches 01234.txt. An empty file or no match
        /// gives null, and a missing folder throws from Directory.GetFiles.
        /// </summary>
        public static string GetCommunicationKey(string nroSerie)
        {
            var filesInDir = Directory.GetFiles(Path.GetDirectoryName(Application.ExecutablePath) + KeysPath);

            foreach (var file in filesInDir)
            {
                if (file.Contains(nroSerie))
                {
                    string[] linhas = File.ReadLines(file).ToArray();
                    string chave;
                    try
                    {
                        chave = linhas[0];
                    }
                    catch (Exception) {
                        chave = null;
                    }
                    return chave;
               }
            }

            return null;
        }
        public static int GetTempoRepIniciaConexao()
        {
            string tempo = CarregarModulos("tempoRepIniciaConexao");
            // Values of 15 or less become 15: 10 gives 15, and 20 gives 20. A non-numeric value
            // makes int.Parse throw.
            if (!(int.Parse(tempo) > 15))       
                return 15;
            else      
                return int.Parse(tempo);      
        }
       
        public static bool GetValidacaoBiometria()
        {
            string valBio = CarregarModulos("exigeAutenticacaoBiometrica");
            // Flag settings compare exactly and case-sensitively with S, so s or an empty value
            // reads as false.
            return valBio == "S";
        }

        public static bool GetDuplaVerificacao()
        {
            string duplaVerificacao = CarregarModulos("duplaVerificacao");
            return duplaVerificacao == "S";
        }

        public static bool GetRepIniciaConexao()
        {
            string repIniciaConexao = CarregarModulos("repIniciaConexao");
            return repIniciaConexao == "S";
        }

        public static bool GetTecladoHabilitado()
        {
            string tecladoHabilitado = CarregarModulos("tecladoHabilitado");
            // Only an exact N disables the keypad, so an empty or differently cased value leaves
            // it enabled.
            return tecladoHabilitado != "N";
        }

        public static int GetTempoEntreTentativas()
        {
            string tmpEntreTent = CarregarModulos("tempoEntreTentativas");
            // Seconds in the config become milliseconds: 5 gives 5000.
            return int.Parse(tmpEntreTent) * 1000;
        }

        public static int GetTentativasDeConexao()
        {
            string tentativasDeConexao = CarregarModulos("tentativasDeConexao");
            // Zero or negative counts become 1, so at least one attempt is made: 0 gives 1, and 3
            // gives 3.
            if (!(int.Parse(tentativasDeConexao) > 0))
                return 1;
            return int.Parse(tentativasDeConexao);
        }

        public static int GetModoRede()
        {
            string modoRede = CarregarModulos("modoRede");
            // Only the exact text Remota selects remote mode 1; anything else, empty included, is
            // local mode 0.
            return modoRede == "Remota" ? 1:0;
        }

        public static string CarregarModulos(string modulo)
        {
            XmlDocument xDoc = LoadConfigDocument();

            // Searches the whole document for Config elements. With several, the loop keeps the
            // value from the last one; with none, it returns an empty string.
            XmlNodeList xNodeList = xDoc.DocumentElement.SelectNodes("//Config");

            string moduloGeneric = "";

            foreach (XmlNode node in xNodeList)
            {
                moduloGeneric = node[modulo].InnerText;
            }

            return moduloGeneric;
        }

        private static XmlDocument LoadConfigDocument()
        {
            XmlDocument doc = null;
            try
            {
                doc = new XmlDocument();
                // Clearing the resolver stops the loader from fetching external DTDs or entities
                // referenced by the file.
                doc.XmlResolver = null;
                doc.Load(Path.GetDirectoryName(Application.ExecutablePath) + "\\config.xml");
                return doc;
            }
            catch (FileNotFoundException e)
            {
                SCRLog.LogError("ERROR", "Arquivo de configuração não encontrado." + e.ToString());
                return null;
            }
        }

        public static void BuildCTBReturnLine(CommandCTBLine line, IntfFeedback fb = null)
        {
            if (fb == null)
            {
                fb = new IntfFeedback()
                {
                    Status = 0,
                    Message = string.Empty
                };
            }

            switch (line.Operacao)
            {
                case "E":
                case "I":
                    line.ReturnLinesList.Add(new CommandCTBReturnLine(line.NroFabricacao, line.Sequencia, line.Operacao,
                        line.NroPIS, line.CodFuncionario, line.TipoBiometria, line.NroBiometria, line.Cpf, "", "", "",
                        fb.Status.ToString(), fb.Message));
                    break;
                case "C":
                    line.ReturnLinesList.Add(new CommandCTBReturnLine(line.NroFabricacao, line.Sequencia, line.Operacao
                        , line.NroPIS, line.CodFuncionario, line.TipoBiometria, "0", line.Cpf, line.Template_1.Trim(),
                        line.Template_2.Trim(), "", fb.Status.ToString(), fb.Message));
                    break;
            }
        }
        public static void BuildCFNReturnLine(CommandCFNLine line, IntfFeedback fb = null)
        {
            if (fb == null)
            {
                fb = new IntfFeedback()
                {
                    Status = 0,
                    Message = string.Empty
                };
            }

            // Adds exactly one line carrying the device serial, the sequence, and the feedback
            // status and message.
            line.ReturnLinesList.Add(new CommandCFNReturnLine(line.NroFabricacao, line.Sequencial, fb.Status.ToString(), fb.Message));
        }
    }

}
