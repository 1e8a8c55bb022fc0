/*
 * Registers the service to run as LocalSystem, with name, description, display name and start type
 * read from properties.xml. It also creates the temp and keys folders under the install path.
 */
using SCRBaseLib.Lorvatec.Interfaces;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.ServiceProcess;

namespace SCRBaseLib.Lorvatec.Core
{
    /// <summary>
    /// Class reponsável pela instalação
    /// </summary>
    [RunInstaller(true)]
    public class ScrServiceInstaller : Installer
    {
        private ServiceProcessInstaller serviceProcessInstaller1;
        private ServiceInstaller serviceInstaller1;
        private IContainer components = null;

        public ScrServiceInstaller()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.serviceProcessInstaller1 = new ServiceProcessInstaller();
            this.serviceInstaller1 = new ServiceInstaller();
            // 
            // serviceProcessInstaller1
            //
            serviceProcessInstaller1.Account = ServiceAccount.LocalSystem;
            serviceProcessInstaller1.Password = null;
            serviceProcessInstaller1.Username = null;
            //
            // serviceInstaller1
            //
            ServiceProperties properties = PropertiesInterface.GetServiceInstallProperties();
            serviceInstaller1.ServiceName = properties.Name;
            serviceInstaller1.Description = properties.Description;
            serviceInstaller1.DisplayName = properties.DisplayName;
            serviceInstaller1.StartType = properties.StartType;
            //
            // Add serviceInstaller1
            //
            this.Installers.AddRange(new Installer[] {
            this.serviceProcessInstaller1,
            this.serviceInstaller1});

            // create temp folder
            Directory.CreateDirectory(PropertiesInterface.InstallPath + "/temp");
            
            // create keys folder
            Directory.CreateDirectory(PropertiesInterface.InstallPath + "/keys");
        }
    }
 }
