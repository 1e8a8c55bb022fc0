/*
 * Runs the manager in a loop on the service worker thread: one Run, then a wait of TempoPausa
 * milliseconds. The loop exits as soon as ShutdownEvent is set, and Finish is called once after
 * the loop.
 */
using SCRBaseLib.Lorvatec.Logs;
using System.Threading;

namespace SCRBaseLib.Lorvatec.Core
{
    /// <summary>
    /// Worker da classe do serviço
    /// </summary>
    class BaseWorkerClass
    {
        public ManualResetEvent ShutdownEvent { get; set; }
        
        private readonly string CLASS_NAME = typeof(BaseWorkerClass).Name;

        private AbstractRepManager repManager;

        public BaseWorkerClass(AbstractRepManager repManager)
        {
            ShutdownEvent = new ManualResetEvent(false);

            // With a null manager the field stays null and only a fatal log is written.
            if (repManager != null)
            {
                this.repManager = repManager;
            }
            else
                SCRLog.LogFatal(CLASS_NAME, "Falha ao iniciar o serviço pois o parâmetro obrigatório \"repManager\" está nulo. A Aplicação será encerrada.");
        }

        /// <summary>
        /// Função principal da classe
        /// </summary>
        public void MainFunc()
        {
            // Run always executes at least once before the first wait.
            do
            {
                repManager.Run();
            }
            while (!ShutdownEvent.WaitOne(repManager.TempoPausa));

            repManager.Finish();
        }
    }
}
