/*
 * Loads the two log settings, severidadeLog and diasBackupLog, from config.xml beside the
 * executable into static fields, creating the file with defaults when it is missing.
 * InitializeConfigManager must read the severity before the days, because the allowed range of
 * days depends on it. SCRLog reads SeveridadeLog on each debug or warn call, and FileLogManager
 * reads DiasBackupLogs on each cleanup pass. Any read failure falls back to the defaults of "N"
 * and 7 days.
 */
using System;
using System.IO;
using System.Xml;
using System.Threading.Tasks;
using Application = System.Windows.Forms.Application;

namespace SCRBaseLib.Lorvatec.Logs.ServiceConfiguration
{
    /// <summary>
    /// Gerencimanto do arquivo de configuração referente aos 2 parâmetros principais:
    /// => "diasBackupLog" e "severidadeLog"
    /// </summary>
    public class XMLConfigLog
    {
        /// <summary>
        /// Used when the file is created and whenever a read or range check fails.
        /// </summary>
        private const int DIAS_BACKUP_LOG_PADRAO = 7;
        private const string SEVERIDADE_LOG_PADRAO = "N";

        private static readonly string ClassName = typeof(XMLConfigLog).Name;

        /// <summary>
        /// Starts at the defaults, so logging works before config.xml is read; only "D" enables
        /// debug and warn output.
        /// </summary>
        public static string SeveridadeLog = SEVERIDADE_LOG_PADRAO;
        public static int DiasBackupLogs= DIAS_BACKUP_LOG_PADRAO;

        /// <summary>
        /// Inicializa o gerenciamento do arquivo de configuração
        /// </summary>
        public async void InitializeConfigManager()
        {
            // CreateOrVerifyConfigFile has no await inside, so its task is already complete and
            // the lines below run before this method returns to the constructor.
            await CreateOrVerifyConfigFile();

            // Severity must be set before the days, since GetDaysBackupLogs picks its range from
            // SeveridadeLog.
            SeveridadeLog = GetLogSeverity();
            DiasBackupLogs = GetDaysBackupLogs();
        }

        /// <summary>
        /// Cria ou verifica o arquivo de configuração, "config.xml"
        /// </summary>
        /// <returns>Booleano</returns>
        private static async Task<bool> CreateOrVerifyConfigFile()
        {
            SCRLog.LogInfo(ClassName, "Iniciando validações no arquivo de configuração...");

            try
            {
                string configPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config.xml");

                // An existing file is not checked here; its values are checked by the getters.
                if (File.Exists(configPath))
                {
                    SCRLog.LogInfo(ClassName, "Verificando a existência do arquivo \"config.xml\", conforme o seguinte path: " + configPath);
                    return true;
                }

                SCRLog.LogInfo(ClassName, "O arquivo \"config.xml\" não existe, portanto será criado e inicializado com os atributos primordiais.");

                // With a null encoding XmlTextWriter writes UTF-8.
                XmlTextWriter xmlTextWriter = new XmlTextWriter(configPath, null)
                {
                    Formatting = Formatting.Indented,
                    Indentation = 2
                };

                xmlTextWriter.WriteStartDocument();
                //START Config
                xmlTextWriter.WriteStartElement("Config");

                // add value to element
                xmlTextWriter.WriteElementString("diasBackupLog", DIAS_BACKUP_LOG_PADRAO.ToString());
                xmlTextWriter.WriteElementString("severidadeLog", SEVERIDADE_LOG_PADRAO);


                //END Config
                xmlTextWriter.WriteEndElement();
                // Close flushes and releases the file so LoadModules can open it right after.
                xmlTextWriter.Close();

                SCRLog.LogInfo(ClassName, "O arquivo \"config.xml\" foi criado e inicializado com sucesso!");

                return true;

            }
            catch (Exception ex)
            {
                SCRLog.LogError(ClassName, "Falha ao tentar localizar ou ler/escrever no arquivo \"config.xml\". Verifique se o arquivo existe e se o sistema possui privilégios mínimos nesse arquivo." + Environment.NewLine +
                                  "$Exceção: " + ex.Message + Environment.NewLine + "Em: " + ex.StackTrace);
            }

            // Reached only when an exception was caught above.
            return false;
        }

        /// <summary>
        /// Retorna a severidade de log do arquivo "config.xml"
        /// </summary>
        /// <returns></returns>
        private string GetLogSeverity()
        {
            string severidadeLogConfigFile = LoadModules("severidadeLog");

            // Example: "d" passes the upper-case check and is stored as "d", then
            // InitializeConfigManager stores the upper-cased "D"; any other value, such as "N" or
            // "X", gives "N".
            if (!string.IsNullOrEmpty(severidadeLogConfigFile) && severidadeLogConfigFile.ToUpper().Equals("D"))
                SeveridadeLog = severidadeLogConfigFile;
            else
                SeveridadeLog = SEVERIDADE_LOG_PADRAO;

            // Upper-cased so SCRLog's exact comparison with "D" matches.
            return SeveridadeLog.ToUpper();
        }

        /// <summary>
        /// Retorna a quantidade em dias da rotina de limpeza de arquivos de logs antigos
        /// </summary>
        /// <returns></returns>
        private int GetDaysBackupLogs()
        {
            string daysBackupLogFromConfigFile = LoadModules("diasBackupLog");

            if (!string.IsNullOrEmpty(daysBackupLogFromConfigFile))
            {
                if (int.TryParse(daysBackupLogFromConfigFile, out var dias))
                {
                    const int LIMITE_DIAS_BACKUP_LOG_SEVERIDADE_DEBUG = 14;
                    const int LIMITE_DIAS_BACKUP_LOG_SEVERIDADE_NORMAL = 28;
                    string limit = "";

                    // Example: 20 days is accepted with "N" (7 to 28) but replaced by 7 with "D"
                    // (7 to 14).
                    if (SeveridadeLog.Equals("D"))
                    {
                        limit = "7 e 14";
                        if (dias >= 7 && dias <= LIMITE_DIAS_BACKUP_LOG_SEVERIDADE_DEBUG)
                            return dias;
                    }
                    else
                    {
                        limit = "7 e 28";
                        if (dias >= 7 && dias <= LIMITE_DIAS_BACKUP_LOG_SEVERIDADE_NORMAL)
                            return dias;
                    }

                    string log = $"O parâmetro \"diasBackupLog\" do arquivo \"config.xml\" foi configurado com {dias} dias. Como está fora dos ";
                    log += "limites de " + limit + " dias, o serviço utilizará o valor padrão de 7 dias para exclusão de logs antigos.";

                    SCRLog.LogInfo(ClassName, log);
                }
            }

            // An empty or non-numeric value ends here with no log message.
            return DIAS_BACKUP_LOG_PADRAO;
        }

        /// <summary>
        /// Carregar os modulos do arquivo de configuração
        /// </summary>
        public string LoadModules(string modulo)
        {
            SCRLog.LogInfo(ClassName, "Lendo o parâmetro \"" + modulo + "\" do arquivo \"config.xml\".");

            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched while loading.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config.xml"));

                if (xmlDocument == null)
                {
                    SCRLog.LogError(ClassName, "Falha ao tentar acessar o arquivo \"config.xml\".");
                    return string.Empty;
                }

                // "//Config" matches Config elements anywhere in the document, including the root
                // itself.
                XmlNodeList xmlNodeList = xmlDocument.DocumentElement.SelectNodes("//Config");
                string result = "";

                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    // If several Config elements exist, the last one wins; a missing child gives
                    // null, and the exception that follows is caught below and returns an empty
                    // string.
                    result = xmlNode[modulo].InnerText;
                }

                return result;
            }
            catch (FileNotFoundException ex)
            {
                // A missing file returns empty, which leads the getters to their defaults.
                SCRLog.LogError(ClassName, "Arquivo de configuração não encontrado. " + ex.ToString());
                return string.Empty;
            }
            catch (Exception ex)
            {
                SCRLog.LogError(ClassName, "Exceção ao tentar acessar a configuração de logs do arquivo \"config.xml\"" + ex.ToString());
                return string.Empty;
            }
        }
    }
}
