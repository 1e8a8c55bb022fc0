/*
 * Base class for the SCR service manager, which turns command files into queued commands and runs
 * them against the manager itself or against registered REPs. The constructor loads the log
 * settings, fills the command and receiver registries, then the subclass ones, and starts the log
 * cleanup thread. Each Run cycle asks ApiInterface for pending commands and routes them by
 * destination serial. It then drains the manager's own queue, then each REP's queue between
 * StartProcessingCmds and StopProcessingCmds. ApiInterface.GetPendingCommands reads the two
 * registries to decide which files become commands.
 */
using SCRBaseLib.Lorvatec.Commands;
using SCRBaseLib.Lorvatec.Commands.Receivers;
using SCRBaseLib.Lorvatec.Interfaces;
using SCRBaseLib.Lorvatec.Logs;
using SCRBaseLib.Lorvatec.Logs.ServiceConfiguration;
using SCRBaseLib.Lorvatec.Rep;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Timer = System.Timers.Timer;

namespace SCRBaseLib.Lorvatec.Core
{
    /// <summary>
    /// Manager Geral dos Sistemas. Dá as diretrizes básicas de funcionamento do service do SCR e cuida do controle dos REPs em questão.
    /// </summary>
    public abstract class AbstractRepManager : ICommandProcessor
    {
        /// <summary>
        /// Used for messages that should always be written, unlike SCRLog.LogDebug, which depends
        /// on the configured severity.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly string ClassName = typeof(AbstractRepManager).FullName;

        /// <summary>
        /// Maps a command name to a receiver type. GetPendingCommands builds a command only when
        /// its name is in both this map and knownCommands, so a name with no receiver is skipped.
        /// </summary>
        public Dictionary<string, Type> receiversDictionary;
        /// <summary>
        /// Maps a command name to a command type whose (string, ICommandReceiver) constructor
        /// GetPendingCommands invokes by reflection.
        /// </summary>
        public Dictionary<string, Type> knownCommands;
        /// <summary>
        /// Keyed by RepSerialNumDest; a command whose serial is not a key here is dropped when it
        /// is scheduled.
        /// </summary>
        public Dictionary<string, IRep> repDictionary;

        /// <summary>
        /// Destination serial that marks a command for the manager itself; its 17 digits match
        /// ApiInterface.NroFabricacaoSize.
        /// </summary>
        public const string ManagerSerialNumDest = "00000000000000000";
        /// <summary>
        /// 15000 ms, so the worker waits 15 seconds between Run cycles unless TempoPausa is
        /// changed.
        /// </summary>
        public const int TempoPausaDefault = 15000;

        /// <summary>
        /// Called from the base constructor, which runs before the derived constructor body, so
        /// fields assigned in that body are not yet set here.
        /// </summary>
        public abstract void RegisterRepCommandsReceivers();
        /// <summary>
        /// Used by GetPendingCommands as the file name prefix: only files matching
        /// "^&lt;code&gt;_.*\.env$" are read.
        /// </summary>
        public abstract string GetCodigoBase();
        public abstract string GetVersaoBase();
        public abstract string GetVersaoDoc();

        /// <summary>
        /// Define o tempo padrão de espera para processamento da aplicação, cujo valor padrão é de 15 segundos.
        /// </summary>
        public int TempoPausa { get; set; }

        /// <summary>
        /// Holds only commands addressed to ManagerSerialNumDest; REP commands go to each IRep's
        /// own queue.
        /// </summary>
        public Queue<AbstractCommand> CmdQueue { get; set; }
      
        public AbstractRepManager()
        {
            SCRLog.LogInfo(ClassName, "O Serviço " + ObterNomeAplicacao() + " foi inicializado com sucesso!");
            SCRLog.LogInfo(ClassName, "Iniciando as rotinas básicas do serviço " + ObterNomeAplicacao() + ".");

            // verifica a configuração do log
            XMLConfigLog config = new XMLConfigLog();
            // Must run before the registrations below, because their LogDebug calls only write
            // when SeveridadeLog is "D".
            config.InitializeConfigManager();

            receiversDictionary = new Dictionary<string, Type>();
            knownCommands = new Dictionary<string, Type>();
            repDictionary = new Dictionary<string, IRep>();
            CmdQueue = new Queue<AbstractCommand>();
            TempoPausa = TempoPausaDefault;

            // Base names are registered first; Dictionary.Add throws on a duplicate key, so a
            // subclass registering the same name makes this constructor fail.
            RegisterBaseKnownCommandsAndReceivers();
            RegisterRepCommandsReceivers();

            SCRLog.LogInfo(ClassName, "As rotinas básicas do serviço foram inicializadas com sucesso!");

            SCRLog.LogInfo(ClassName, "Tratamento de log pré configurado como " + (XMLConfigLog.SeveridadeLog.Equals("D") ? "\"Debug\"" : "\"Normal\""));

            // Started last, after the registries exist; the thread only runs the log cleanup and
            // sets up its timer.
            StartThreadFile();
        }

        /// <summary>
        /// Cadência básica de verificação e processamento das atividades.
        /// </summary>
        public virtual void Run()
        {
            // Any exception is logged and swallowed, so the worker loop still waits and calls Run
            // again next cycle.
            try
            {
                Console.WriteLine("Rodando manager...");
                
                // Scheduling comes first so that commands read in this cycle are run in this same
                // cycle.
                VerifyAndScheduleCommands();

                ExecuteBaseCommands();
                
                ExecutePendingRepCommands();
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Exception durante Run do RepManager: {0}", ex.ToString()));
            }
        }

        public virtual void VerifyAndScheduleCommands()
        {
            // The returned queue is already ordered by file date and sequence number.
            Queue<AbstractCommand> newCmdQueue = ApiInterface.GetPendingCommands(this);

            foreach (AbstractCommand cmd in newCmdQueue)
            {
                if (cmd.RepSerialNumDest.Equals(ManagerSerialNumDest))
                {
                    CmdQueue.Enqueue(cmd);
                }
                else
                {
                    // A command for an unknown serial is neither queued nor logged.
                    if (repDictionary.ContainsKey(cmd.RepSerialNumDest))
                    {
                        IRep rep = repDictionary[cmd.RepSerialNumDest];

                        rep.CmdQueue.Enqueue(cmd);
                    }
                }
            }
        }

        public virtual void ExecuteBaseCommands()
        {
            // Executa os comandos do prórprio manager, não tem comandos de reps na fila aqui
            while (CmdQueue.Any())
            {
                // An exception here leaves Run; the failed command is already removed, and the
                // rest stay queued for the next cycle.
                CmdQueue.Dequeue().Execute(this);
            }
        }

        /// <summary>
        /// Executa os comandos por ordem de chegada
        /// </summary>
        public virtual void ExecutePendingRepCommands()
        {
            foreach (IRep rep in repDictionary.Values)
            {
                if (rep.CmdQueue.Any())
                {
                    log.Info(string.Format("{0} Inicializando processamento de comandos.", rep.NumSerie));

                    // Only a SUCCESS start lets the queue run; any other status discards the
                    // queued commands.
                    if (rep.StartProcessingCmds().Equals(CommandStatus.SUCCESS))
                    {
                        while (rep.CmdQueue.Any())
                        {
                            try
                            {
                                // Each command runs with the REP as its target, in the order it
                                // was queued.
                                rep.CmdQueue.Dequeue().Execute(rep);
                            }
                            catch (Exception ex)
                            {
                                SCRLog.LogError("Exception", ex.StackTrace);
                                // After a failure the rest of this REP's queue is discarded, which
                                // ends the loop, and StopProcessingCmds is still called.
                                rep.CmdQueue.Clear();
                            }
                        }

                        rep.StopProcessingCmds();

                        log.Info(string.Format("{0} Encerrando processamento de comandos.", rep.NumSerie));
                    }
                    else
                    {
                        rep.CmdQueue.Clear();
                        log.Error(string.Format("{0} Falha ao tentar startar o processamento de comandos.", rep.NumSerie));
                    }
                }
            }
        }

        public virtual void Finish()
        {
        }

        /// <summary>
        /// Registra novos receivers na implementação
        /// </summary>
        public void RegisterReceiver(string cmd, ICommandReceiver receiver)
        {
            SCRLog.LogDebug(ClassName, "Registrando receiver para cmd -> " + cmd);
            // Only the type is kept; GetPendingCommands creates a new receiver per command with
            // Activator.CreateInstance, so the type needs a parameterless constructor.
            receiversDictionary.Add(cmd, receiver.GetType());
        }

        public void RegisterCommand(string cmd, AbstractCommand commandClass)
        {
            SCRLog.LogDebug(ClassName, "Registrando comando -> " + cmd);
            // The instance is used only for its runtime type.
            knownCommands.Add(cmd, commandClass.GetType());
        }

        /// <summary>
        /// Registra os comandos e receivers utilizados pela API e que são conhecidos pelo SCR
        /// </summary>
        public void RegisterBaseKnownCommandsAndReceivers()
        {
            RegisterCommand(CommandREP.TipoComandoName, new CommandREP());
            RegisterCommand(CommandCLI.TipoComandoName, new CommandCLI());
            RegisterCommand(CommandCEM.TipoComandoName, new CommandCEM());
            RegisterCommand(CommandCFN.TipoComandoName, new CommandCFN());
            RegisterCommand(CommandCCM.TipoComandoName, new CommandCCM());
            RegisterCommand(CommandCDH.TipoComandoName, new CommandCDH());
            RegisterCommand(CommandCHV.TipoComandoName, new CommandCHV());
            RegisterCommand(CommandCSP.TipoComandoName, new CommandCSP());
            RegisterCommand(CommandCTB.TipoComandoName, new CommandCTB());
            RegisterReceiver(CommandCLI.TipoComandoName, new CommandCLIReceiver());
        }
        
        /// <summary>
        /// Nome da aplicação service atual
        /// </summary>
        /// <returns></returns>
        private string ObterNomeAplicacao()
        {
            int pid = Process.GetCurrentProcess().Id;
            string name = Process.GetProcessById(pid).ProcessName;
            return name;
        }

        /// <summary>
        /// Thread de backup file em paralelo
        /// </summary>
        public void StartThreadFile()
        {
            // Started as a foreground thread; it returns soon after starting the timer.
            Thread tF = new Thread(() => ThreadFile());

            tF.Start();

            SCRLog.LogDebug(ClassName, "Iniciando a tarefa de exclusão de logs antigos");
        }

        /// <summary>
        /// Thread para excluir logs antigos
        /// 12horas
        /// </summary>
        private void ThreadFile()
        {
            // Runs a cleanup once at startup, without waiting for the first timer tick.
            FileLogManager.OnTimedEventFile(); // executa ao iniciar

            const int THIRTY_MINUTES = 1000 * 60 * 30;
            // 1,800,000 ms × 24 = 43,200,000 ms, which is 12 hours.
            const int TWELVE_HOURS = (THIRTY_MINUTES * 24);

            // cria timer de 12 horas
            Timer aTimer = new Timer(TWELVE_HOURS); 
            // System.Timers.Timer raises Elapsed repeatedly by default, so cleanup runs every 12
            // hours.
            aTimer.Elapsed += new System.Timers.ElapsedEventHandler((s, e) => { FileLogManager.OnTimedEventFile(); });
            
            SCRLog.LogDebug(ClassName, "Iniciando a rotina agendada de exclusão de logs antigos");

            // start timer.
            aTimer.Start();
        }
    }
}
