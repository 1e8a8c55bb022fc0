/*
 * Reads the service install settings from properties.xml in the folder given by the EXEPATH
 * environment variable, and turns the start type text into a ServiceStartMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Xml.Linq;

namespace SCRBaseLib.Lorvatec.Interfaces
{    
    /// <summary>
    /// Interface para manipulação de propriedades do serviço "properties.xml"
    /// </summary>
    public class PropertiesInterface
    {
        /// <summary>
        /// Read once, when the class is first used; if EXEPATH is unset this is null and the paths
        /// below start with "/properties.xml".
        /// </summary>
        public static string InstallPath = Environment.GetEnvironmentVariable("EXEPATH");

        /// <summary>
        /// Built from InstallPath at the same time, so a later change to InstallPath does not
        /// change it.
        /// </summary>
        public static string PropFile = InstallPath + "/properties.xml";

        private static string ServiceMainTag = "service";
        private static string ServicePropName = "name";
        private static string ServicePropDescription = "description";
        private static string ServicePropDisplayName = "displayName";
        private static string ServicePropStartType = "startType";

        private static string ServiceNotFoundMessage = "Não foi possível localizar as propriedades do service!";
        
        /// <summary>
        /// Retorna as propriedades de instalação do serviço
        /// </summary>
        /// <returns>An Object with properties</returns>
        public static ServiceProperties GetServiceInstallProperties()
        {
            // Throws if the file is missing or is not valid XML.
            XDocument doc = XDocument.Load(PropFile);
            IEnumerable<XElement> elements = doc.Descendants(ServiceMainTag);
            if (elements.Count() > 0)
            {
                // Only the first <service> element anywhere in the document is used; any others
                // are ignored.
                XElement elementService = elements.ElementAt(0);
                var properties = new ServiceProperties();
                // A missing child element makes Element return null, and reading Value then
                // throws.
                properties.Name = elementService.Element(ServicePropName).Value;
                properties.Description = elementService.Element(ServicePropDescription).Value;
                properties.DisplayName = elementService.Element(ServicePropDisplayName).Value;
                properties.StartType = GetServiceStartMode(elementService.Element(ServicePropStartType).Value);
                
                return properties;
            }
            else
            {
                // Thrown when the file has no <service> element at all.
                throw new Exception(ServiceNotFoundMessage);
            }
        }

        /// <summary>
        /// Verifica qual tipo de mode de instalação do serviço
        /// </summary>
        /// <param name="param">param</param>
        /// <returns>ServiceStartMode</returns>
        private static ServiceStartMode GetServiceStartMode(string param)
        {
            // Matching is case-sensitive, so "manual" falls to the default case.
            switch (param)
            {
                case "Automatic":
                    return ServiceStartMode.Automatic;

                case "Manual":
                    return ServiceStartMode.Manual;

                case "Disabled":
                    return ServiceStartMode.Disabled;

                default:
                    // Any unrecognised or empty value installs the service as Automatic.
                    return ServiceStartMode.Automatic;
            }
        }
    }
}
