/*
 * Defines service state values and a sequentially laid out status struct, shaped like the Windows
 * SERVICE_STATUS record used with the service control API.
 */
using SCRBaseLib.Lorvatec.Utils;
using System.ServiceProcess;
using log4net;
using System.Runtime.InteropServices;
using log4net.Repository.Hierarchy;
using log4net.Appender;

namespace SCRBaseLib.Lorvatec.Core
{
    /// <summary>
    /// The values match the Win32 dwCurrentState constants, so they must not be renumbered.
    /// </summary>
    public enum ServiceState {
        SERVICE_STOPPED = 0x00000001,
        SERVICE_START_PENDING = 0x00000002,
        SERVICE_STOP_PENDING = 0x00000003,
        SERVICE_RUNNING = 0x00000004,
        SERVICE_CONTINUE_PENDING = 0x00000005,
        SERVICE_PAUSE_PENDING = 0x00000006,
        SERVICE_PAUSED = 0x00000007,
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ServiceStatus {
        public long dwServiceType;
        public ServiceState dwCurrentState;
        public long dwControlsAccepted;
        public long dwWin32ExitCode;
        public long dwServiceSpecificExitCode;
        public long dwCheckPoint;
        public long dwWaitHint;
    };
}
