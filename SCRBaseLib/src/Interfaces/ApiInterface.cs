using SCRBaseLib.Lorvatec.Commands;
using SCRBaseLib.Lorvatec.Core;
using SCRBaseLib.Lorvatec.Logs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Application = System.Windows.Forms.Application;

namespace SCRBaseLib.Lorvatec.Interfaces
{
    /// <summary>
    /// Interface com ações da api, i.e: Leitura do Diretório de Arquivos de Comando
    /// </summary>
    public static class ApiInterface
    {
        /// <summary>
        /// Shared logger for the command-file API, named after this class.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Layout of the date-and-time part of a command file name.
        /// </summary>
        public const string DateNTimeFileFormat = "yyyyMMddHHmmss";
        public const int NroFabricacaoSize = 17;
        public const string SendFileExt = ".env";
        public const string ReturnFileExt = ".ret";
        /// <summary>
        /// Command file names are split on '_' and the third field is the command name, e.g.
        /// "BASE_x_CLI_..." gives "CLI".
        /// </summary>
        public const char FileNameSeparator = '_';
        public const char ParamSeparator = '|';

        /// <summary>
        /// Incoming command files are read from Dados/Envio two levels above the executable's
        /// folder.
        /// </summary>
        public static string ApiEnvioCmdPath = Path.GetDirectoryName(Application.ExecutablePath) 
            + "/../../Dados/Envio/";
        
        /// <summary>
        /// Finished result files are placed here by moving them from the temp folder.
        /// </summary>
        public static string ApiRetornoCmdPath = Path.GetDirectoryName(Application.ExecutablePath) 
            + "/../../Dados/Retorno/";
        
        /// <summary>
        /// Results are written here first so readers of Retorno never see a partial file.
        /// </summary>
        public static string ApiRetornoCmdTempPath = Path.GetDirectoryName(Application.ExecutablePath) 
            + "/temp/";

        /// <summary>
        /// Recupera os comandos pendentes de processamento
        /// </summary>
        /// <param name="repManager">Manager que esta executando os comandos</param>
        /// <returns>Fila dos comando em processamento</returns>
        public static Queue<AbstractCommand> GetPendingCommands(AbstractRepManager repManager)
        {
            List<AbstractCommand> commands = new List<AbstractCommand>();

            DirectoryInfo dirInfo = new DirectoryInfo(ApiEnvioCmdPath);
            var files = Directory.EnumerateFiles(ApiEnvioCmdPath)
                .Where(name => Regex.IsMatch(Path.GetFileName(name), "^" + repManager.GetCodigoBase() + "_.*\\" + SendFileExt + "$"));

            foreach(var file in files)
            {
                string fileName = Path.GetFileName(file);
                string[] fileNameSplited = fileName.Split(FileNameSeparator);

                // A name with fewer than three '_'-separated parts is skipped.
                if (fileNameSplited.Length < 3)
                    continue;
                string cmdName = fileNameSplited[2];

                if (repManager.receiversDictionary.TryGetValue(cmdName, out Type receiverType))
                {
                    if (repManager.knownCommands.TryGetValue(cmdName, out Type cmdType))
                    {
                        // Every command class must have a (string path, ICommandReceiver)
                        // constructor; a receiver is created new for each file.
                        var constructor = cmdType.GetConstructor(new Type[] { typeof(string), typeof(ICommandReceiver) });
                        commands.Add((AbstractCommand)constructor.Invoke(new object[] { file, (ICommandReceiver)Activator.CreateInstance(receiverType) }));
                    }
                }
            }

            var sortedCommands = SortByDateNSeq(commands);

            return sortedCommands;
        }

        /// <summary>
        /// Classifica uma fila com base na data e no número sequencial
        /// </summary>
        /// <param name="commands">Array de comandos a ser ordenando</param>
        /// <returns>Fila com comandos sendo processados</returns>
        private static Queue<AbstractCommand> SortByDateNSeq(List<AbstractCommand> commands)
        {
            var queue = new Queue<AbstractCommand>();
            var aux = new List<AbstractCommand>();

            foreach (AbstractCommand command in commands)
            {
                if (aux.Any())
                {
                    int i = 0;

                    for (i = aux.Count - 1; i >= 0; i--)
                    {
                        AbstractCommand auxCommand = aux.ElementAt(i);
                        // String comparison is only correct in number order if both fields are
                        // fixed-width and zero-padded.
                        int comp = String.Compare(command.FileDateNTime + command.SeqNumber,
                                                    auxCommand.FileDateNTime + auxCommand.SeqNumber);
                        if (comp >= 0)
                        {
                            break;
                        }
                    }

                    // When the loop ran out, i is -1 and the command goes to the front; otherwise
                    // it goes after the last element not greater than it.
                    if (i + 1 == aux.Count)
                        aux.Add(command);
                    else
                        aux.Insert(++i, command);
                }
                else
                    aux.Add(command);
            }

            foreach (AbstractCommand command in aux)
            {
                log.Info(command.FileName);
                queue.Enqueue(command);
            }

            return queue;
        }

        /// <summary>
        /// Entrega o retorno de um comando
        /// </summary>
        /// <param name="cmd">Comando a realizar o retorno</param>
        public static void CommandReturn(AbstractCommand cmd)
        {
            string buffer = "";
            foreach (AbstractCommandLine cmdLine in cmd.CmdLines)
            {
                foreach (ICommandReturnLine retLine in cmdLine.ReturnLinesList)
                {
                    log.Info(string.Format("Arquivo cmd.FileName: {0}", cmd.FileName));
                    log.Info(string.Format("Gravando cada linha no retorno. Valor: {0}", retLine.GetValue()));

                    buffer += retLine.GetValue() + "\r\n";
                }
            }

            //Exporta os dados para um arquivo de exportação
            String tempFile = BuildReturnTempFileName(cmd);
            String retFile = BuildReturnFileName(tempFile);
            
            log.Info(string.Format("Gravando arquivo de retorno: {0}", retFile));

            // An empty buffer still produces an empty result file.
            File.WriteAllText(tempFile, buffer);
            // Moving within a volume is a rename, so the result appears complete at once; it
            // throws if a result with that name already exists.
            File.Move(tempFile, retFile); // Atomicidade na gravação
            // Deletion happens only after the result is in place, so a failure before this leaves
            // the command to be picked up again.
            File.Delete(cmd.FileName + SendFileExt);

            log.Info(string.Format("Informações gravadas no arquivo: {0}", buffer));
            log.Info(string.Format("Gravado com sucesso: {0}", retFile));
        }

        /// <summary>
        /// Cria o nome temporário do arquivo do comando
        /// </summary>
        /// <param name="cmd">Comando a realizar o retorno</param>
        /// <returns></returns>
        private static string BuildReturnTempFileName(AbstractCommand cmd)
        {
            string fileNameEnv = Path.GetFileName(cmd.FileName);

            // The result name is the full command file name with ".ret" appended.
            string tempFileName = ApiRetornoCmdTempPath + fileNameEnv + ReturnFileExt;

            return tempFileName;
        }

        /// <summary>
        /// Cria o nome completo do arquivo
        /// </summary>
        /// <param name="tempFileName">nome do arquivo temporário</param>
        /// <returns></returns>
        private static string BuildReturnFileName(string tempFileName)
        {
            return ApiRetornoCmdPath + Path.GetFileName(tempFileName);
        }
    }
}
