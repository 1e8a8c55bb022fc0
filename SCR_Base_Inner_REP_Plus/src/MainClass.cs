/*
 * Starts the program with one DefaultRepManager. Run without an interactive session, it hosts the
 * manager inside ScrService under the service name. Run from a desktop session, it calls
 * manager.Run once a second in an endless loop.
 */
using SCRBaseLib.Lorvatec.Core;
using System.ServiceProcess;
using System.Threading;
using System;

namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base
{
    internal static class MainClass
    {
        private static void Main()
        {
            var manager = new DefaultRepManager();
            if (!Environment.UserInteractive)
            {
                ServiceBase[] ServicesToRun = new ServiceBase[]
                {
                    new ScrService(manager, "SCR_Base_Inner_REP_Plus")
                };
                ServiceBase.Run(ServicesToRun);
            }
            else
            {
                while (true)
                {
                    manager.Run();
                    Thread.Sleep(1000);
                }

            }
        }
    }
}
