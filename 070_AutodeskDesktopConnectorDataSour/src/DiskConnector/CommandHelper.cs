namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector
{
    using System.Reflection;

    using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource.ExtensibleCommands;

    /// <summary>
    /// This file is used by the commands defined in this assembly
    /// </summary>
    public class CommandHelper : ExtensibleCommandEngine
    {
        /// <summary>
        /// Create a new CommandHelper
        /// </summary>
        public CommandHelper()
            : base(Assembly.GetExecutingAssembly())
        {
            // no additional code necessary
        }
    }
}
