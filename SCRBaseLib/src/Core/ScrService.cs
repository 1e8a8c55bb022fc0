using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;

namespace SCRBaseLib.Lorvatec.Core
{
    /// <summary>
    /// Função base do Serviço
    /// </summary>
    public class ScrService : ServiceBase
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        [DllImport("advapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetServiceStatus(IntPtr handle, ref ServiceStatus serviceStatus);

        private BaseWorkerClass baseWorkerClass;
        private Thread workerThread;
        private string MainThreadName;

        private IContainer components = null;

        public ScrService(AbstractRepManager repManager, string mainThreadName)
        {
            InitializeComponent(repManager, mainThreadName);
        }

        /// <summary>
        /// Inicia o serviço
        /// </summary>
        /// <param name="args"></param>
        protected override void OnStart(string[] args)
        {
            log.Info("Inicializando SCR service...");
            try
            {
                workerThread = new Thread(baseWorkerClass.MainFunc);
                /* Cria uma thread para executar o que o serviço deve
                 * executar de fato.
                 */
                workerThread.Name = MainThreadName;
                // As a background thread it cannot keep the process alive.
                workerThread.IsBackground = true;
                workerThread.Start();
                log.Info("WorkerThread name: " + MainThreadName);
            }
            catch (Exception ex)
            {
                log.Fatal(string.Format("Falha ao inicializar SCR service. Exception: {0}", ex.Message));
                // Rethrowing like this resets the stack trace; the service start still fails.
                throw ex;
            }
            log.Info("SCR service inicializado com sucesso.");
        }

        /// <summary>
        /// Parar o serviço
        /// </summary>
        protected override void OnStop()
        {
            log.Info("Parando SCR service...");

            // Wakes the worker from its pause so it can finish the current cycle and exit.
            baseWorkerClass.ShutdownEvent.Set();
            // 16 seconds, one second more than the 15-second default pause.
            const int SHUTDOWN_WAIT_MILLISECONDS = 16000;

            /* Aguarda a conclusão da Thread por 16 segundos.
             * Se o .Join devolver false, força a interrupção chamando o .Abord()
             */
            if (!workerThread.Join(SHUTDOWN_WAIT_MILLISECONDS))
            {
                log.Error("Tempo de espera por WorkingThread finalizado. Abortando Thread...");
                // Forces the stop only when the cycle runs past the wait.
                workerThread.Abort();
            }

            log.Info("SCR service finalizado!");
        }

        /// <summary>
        /// Descarregar o serviço
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent(AbstractRepManager repManager, string mainThreadName)
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "ScrService";
            MainThreadName = mainThreadName;
            baseWorkerClass = new BaseWorkerClass(repManager);
        }
    }
}
