using System.ComponentModel;
using System.ServiceProcess;

namespace FileSystemMonitor.WindowsService
{
    /// <summary>
    /// Project capable service installer.
    /// See: https://msdn.microsoft.com/en-us/library/zt39148a(v=vs.110).aspx
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        // required designer variable
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The process installer sets the account (LocalSystem, so no user name or password) and
        /// the service installer the name and automatic start; both only take effect once added to
        /// Installers.
        /// </summary>
        private ServiceProcessInstaller m_serviceProcessInstaller;
        private ServiceInstaller m_serviceInstaller;

        public ProjectInstaller()
        {
            // Builds and registers both installers; RunInstaller(true) lets the install tools find
            // this class.
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        /// <param name="disposing">
        /// true if should dispose of managed and un-managed resources,
        /// false otherwise.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialize the components.
        /// </summary>
        private void InitializeComponent()
        {
            m_serviceProcessInstaller = new ServiceProcessInstaller();
            m_serviceInstaller = new ServiceInstaller();

            // For simplicity, just run as a local system service
            m_serviceProcessInstaller.Account = ServiceAccount.LocalSystem;
            m_serviceProcessInstaller.Password = null;
            m_serviceProcessInstaller.Username = null;
            m_serviceInstaller.DisplayName = "Autodesk File System Monitor Service";
            m_serviceInstaller.ServiceName = "FileSystemMonitorService";
            m_serviceInstaller.StartType = ServiceStartMode.Automatic;

            m_serviceInstaller.Description = "Autodesk File System Monitor Service";
            Installers.AddRange(
                new System.Configuration.Install.Installer[]
                {
                    m_serviceProcessInstaller,
                    m_serviceInstaller
                });
        }
    }
}
