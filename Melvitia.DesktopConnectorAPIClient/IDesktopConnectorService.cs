using System;
using System.Collections.Generic;
using Autodesk.DesktopConnector.API.Contracts;

namespace Melvitia.DesktopConnectorAPIClient
{
    /// <summary>
    /// A connection to the desktop connector's API; every failed call throws <see cref="Autodesk.DesktopConnector.API.ApiException"/>.
    /// </summary>
    public interface IDesktopConnectorService : IDisposable
    {
        /// <summary>The cloud item at a local path of a drive; null when the path is no cloud item.</summary>
        IItemId? GetCloudItemId(string path);

        /// <summary>The commands offered for dropping the files on the cloud folder.</summary>
        IEnumerable<ICommand> GetDropCommands(IItemId container, IEnumerable<string> filePaths);

        /// <summary>Runs a drop command on the files; with <paramref name="moveFiles"/> the files are moved rather than copied.</summary>
        void ExecuteDropCommandWithMoveEffect(ICommand command, IItemId container, IEnumerable<string> filePaths, bool moveFiles);
    }
}
