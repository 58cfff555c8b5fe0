namespace Melvitia.VirtualFileSystem.Shell
{
    using System.Windows.Forms;

    using Autodesk.Common.IO;
    using Autodesk.Common.Logging;
    using Autodesk.Common.Windows.Security;
    using Autodesk.Extensions;

    using callback.CBFSShell;
    using callback.ShellBoost.Core;

    using Melvitia.Common.Utilities;
    using Melvitia.NamespaceExtension.Contracts;

    /// <summary>
    /// Registers the ShellBoost component and creates the drive's namespace once per instance;
    /// later calls do nothing.
    /// </summary>
    internal class ObsarioInitializer : IObsarioInitializer
    {
        private readonly INseOptions _nseOptions;
        private bool initialized;

        public ObsarioInitializer(INseOptions nseOptions)
        {
            Check.IsNotNull(nseOptions, nameof(nseOptions));
            _nseOptions = nseOptions;
        }

        public void Initialize()
        {
            // Guards against a second Install/Initialize on the same instance; the flag is set
            // only after both steps succeed, so a throw leaves it false and the next call retries.
            if (initialized)
            {
                return;
            }
            
            // With admin rights the component is registered for all users, otherwise for the
            // current user only; the uninstaller picks the mode the same way.
            var registrationMode = Uac.IsRunningAsAdmin() ? RegistrationMode.rmAllUsers : RegistrationMode.rmPerUser;

            // The runtime key comes from the license mapped to the drive name, so each drive name
            // needs its own license entry.
            var licenseInfo = DriveToLicenseMapper.GetLicenseInformation(_nseOptions.Name);
            var shell = new Cbshellboost(licenseInfo.Rtk)
            {
                PerUserInstallation = registrationMode == RegistrationMode.rmPerUser,
                DisplayName = _nseOptions.Name,
                NamespaceLocation = "Desktop", // Location of the drive in the Explorer tree. If yours is not showing, choose another of the 7 root options and try again (Desktop, InternetExplorer, MyComputer, MyDocuments, MyMusic, MyPictures, MyVideos)
                IconLocation = (string)_nseOptions.IconPath, // Drive/icon used in Explorer,
            };

            /*
            Note: To display custom texts, you must set up the below property before the component is installed. The property can also be changed on the fly:
            */
            // changes default text for refresh button (if desired)
            shell.Config("RefreshButtonText=Refresh");
            // changes default text for IPC is not running error (if desired)
            shell.Config("IPCErrorText=Desktop Connector is not running. Start Desktop Connector to regain access to Autodesk Docs.");

            // Install must run before Initialize, and the custom texts above must be set before
            // Install.
            shell.Install(); // Registers the ShellBoost component
            shell.Initialize(); // Creates the namespace
            // hot fix: make libs that we redirect from OBSARIO as invisible (temporary solution until we fix this problem properly)
            callback.ShellBoost.Core.Client.NativeProxy.DllSearchPattern = "a^";
            initialized = true;
        }
    }
}
