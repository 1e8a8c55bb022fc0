/*
 * Holds the four service install settings that PropertiesInterface reads and ScrServiceInstaller
 * applies.
 */
using System.ServiceProcess;

namespace SCRBaseLib.Lorvatec.Interfaces
{
    public class ServiceProperties
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string DisplayName { get; set; }
        public ServiceStartMode StartType { get; set; }
    }
}
