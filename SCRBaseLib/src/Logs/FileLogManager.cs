/*
 * Deletes files in the logs folder beside the executable whose last write is older than
 * XMLConfigLog.DiasBackupLogs days, and logs how many it removed. The folder is created first if
 * absent. A failure on one file is logged and skipped, and a failure while listing the folder ends
 * the pass.
 */
using SCRBaseLib.Lorvatec.Logs.ServiceConfiguration;
using System;
using System.IO;
using Application = System.Windows.Forms.Application;

namespace SCRBaseLib.Lorvatec.Logs
{
    /// <summary>
    /// Gerenciamento de arquivo de logs
    /// </summary>
    public class FileLogManager
    {
        private static readonly string ClassName = typeof(FileLogManager).Name;

        /// <summary>
        /// Pega o nome do diretório de logs
        /// </summary>
        public static DirectoryInfo DirectoryLogs
        {
            // A new DirectoryInfo is built on each read, so the file list is always current.
            get => new DirectoryInfo(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "logs"));
        }

        /// <summary>
        /// Pega o path do diretório de logs
        /// </summary>
        public static string PathLogs
        {
            get => Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "logs");
        }

        /// <summary>
        /// Cria ou verifica o diretório de log
        /// </summary>
        /// <returns>booleano</returns>
        private static bool CreateOrVerifyLogPath()
        {
            // Existence is checked first so an existing folder never reaches CreateDirectory.
            if (!Directory.Exists(PathLogs))
            {
                try
                {
                    Directory.CreateDirectory(PathLogs);
                }
                catch (Exception ex)
                {
                    SCRLog.LogFatal(ClassName, "Erro ao criar o diretório. Descrição: " + ex.ToString());
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Exclui os arquivos data expirada dos logs
        /// </summary>
        /// <returns>qtde de arquivos excluídos</returns>
        public static int DeleteExpiredFile()
        {
            // Returns 0 when the folder cannot be created, which the caller reports as no expired
            // files.
            if (!CreateOrVerifyLogPath()) return 0;

            int qtFilesDeleted = 0;

            try
            {
                foreach (FileInfo file in DirectoryLogs.GetFiles("*.*"))
                {

                    SCRLog.LogDebug(ClassName, "Verificando se deve excluir o arquivo: .../logs/" + file.Name);

                    // Example with 7 days: a file last written 8 days ago is deleted and one
                    // written 6 days ago is kept; UTC on both sides keeps time zone changes out of
                    // the age.
                    if (DateTime.UtcNow - file.LastWriteTimeUtc > TimeSpan.FromDays(XMLConfigLog.DiasBackupLogs))
                    {
                        try
                        {
                            File.Delete(file.FullName);
                            qtFilesDeleted++;
                        }
                        catch (Exception ex)
                        {
                            // The loop continues with the next file after a failed delete.
                            SCRLog.LogError(ClassName, "Erro ao deletar o arquivo: .../logs/" + file.Name +
                                Environment.NewLine + "Descrição exception: " + ex.Message +
                                Environment.NewLine + "Descrição exception: " + ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Files deleted before the failure are still counted in the result.
                SCRLog.LogError(ClassName, "Erro ao receber os arquivos para exclusão. Descrição: " + ex.ToString());
            }

            return qtFilesDeleted;
        }

        /// <summary>
        /// Executa a rotina de exclusão de arquivos de logs antigos
        /// </summary>
        public static void OnTimedEventFile()
        {
            SCRLog.LogInfo(ClassName, "Verificando se existe arquivos para exclusão em ./logs");
            
            int qtd = DeleteExpiredFile();

            if(qtd > 0)
                SCRLog.LogInfo(ClassName, qtd+" arquivo(s) com data expirada excluídos");
            else
                SCRLog.LogInfo(ClassName, "Não há arquivo de log antigo para exclusão, dentro do prazo configurado.");
        }
    }
}
