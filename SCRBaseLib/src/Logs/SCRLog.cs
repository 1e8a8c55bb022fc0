using SCRBaseLib.Lorvatec.Logs.ServiceConfiguration;
using System;
using System.Reflection;

namespace SCRBaseLib.Lorvatec.Logs
{
    /// <summary>
    /// Serviço de Log
    /// </summary>
    public class SCRLog
    {
        /// <summary>
        /// Referência ao log selecionado no arquivo de configuração (log4net)
        /// Selecionado em "App.config"
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
 
        /// <summary>
        /// Gera log de informação
        /// </summary>
        /// <param name="name">nome da classe</param>
        /// <param name="message">message</param>
        public static void LogInfo(string name, string message)
        {
            // A logger is looked up by the caller's class name on each call, so output can be
            // split per class in the log4net setup.
            log4net.ILog logAppender = log4net.LogManager.GetLogger(name);

            // Info, Error and Fatal are always passed on; only Warn and Debug depend on the
            // configured severity.
            logAppender.Info(message);
        }

        /// <summary>
        /// Gera log de alerta
        /// </summary>
        /// <param name="name">nome da classe</param>
        /// <param name="message">message</param>
        public static void LogWarn(string name, string message)
        {
            // Warnings share the debug switch, so they are dropped under the default "N" severity.
            log4net.ILog logAppender = log4net.LogManager.GetLogger(name);

            // Compared case-sensitively with "D"; GetLogSeverity upper-cases the value before
            // storing it.
            if (XMLConfigLog.SeveridadeLog.Equals("D")) logAppender.Warn(message);
        }

        /// <summary>
        /// Gera log de erro
        /// </summary>
        /// <param name="name">nome da classe</param>
        /// <param name="message">message</param>
        public static void LogError(string name, string message)
        {
            log4net.ILog logAppender = log4net.LogManager.GetLogger(name);

            logAppender.Error(message);
        }

        /// <summary>
        /// Gera log fatal de erro
        /// </summary>
        /// <param name="name">nome da classe</param>
        /// <param name="message">message</param>
        public static void LogFatal(string name, string message)
        {
            // Fatal is never filtered by the severity setting.
            log4net.ILog logAppender = log4net.LogManager.GetLogger(name);

            logAppender.Fatal(message);
        }

        /// <summary>
        /// Gera log de Debug
        /// </summary>
        /// <param name="name">nome da classe</param>
        /// <param name="message">message</param>
        public static void LogDebug(string name, string message)
        {
            log4net.ILog logAppender = log4net.LogManager.GetLogger(name);

            // Debug output only appears when config.xml sets severidadeLog to "D"; any other value
            // suppresses it.
            if(XMLConfigLog.SeveridadeLog.Equals("D")) logAppender.Debug(message);
        }
    }
}
