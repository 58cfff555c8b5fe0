/*
 * Hands out IDrive instances by id by asking the data source manager for the provider and passing
 * it to a factory, which by default builds a Drive. Each call creates and subscribes a new drive.
 * The manager re-raises every drive's ItemAddedOrUpdated as its own event, so listeners need one
 * subscription for all drives.
 */
namespace Melvitia.Server.Core.Drive
{
    using System;
    using Autodesk.Common.IO;
    using Autodesk.Extensions;
    using Melvitia.Server.Core.Drive.Interfaces;
    using Melvitia.Server.Core.Exceptions;
    using Melvitia.Server.Core.Providers;

    /// <summary>
    /// DriveManager is responsible for creating IDrive providers.
    /// </summary>
    /// <seealso cref="IDriveManager" />
    internal class DriveManager : IDriveManager
    {
        private readonly Func<ICoreProvider, IDrive> _driveCreator;
        private readonly IDataSourceManager _dataSourceManager;

        public event EventHandler<AddOrUpdateEventArgs> ItemAddedOrUpdated;

        internal DriveManager(IDataSourceManager dataSourceManager)
            : this(dataSourceManager, CreateDrive)
        {
        }

        /// <summary>
        /// The factory parameter lets another IDrive implementation be supplied. Both arguments are
        /// checked for null here, so later calls can rely on them.
        /// </summary>
        internal DriveManager(IDataSourceManager dataSourceManager, Func<ICoreProvider, IDrive> driveCreator)
        {
            Check.IsNotNull(dataSourceManager, nameof(dataSourceManager));
            Check.IsNotNull(driveCreator, nameof(driveCreator));

            _dataSourceManager = dataSourceManager;
            _driveCreator = driveCreator;
        }

        public IDrive GetDrive(Guid driveId)
        {
            var coreProvider = _dataSourceManager.ProviderById(driveId);
            var drive = _driveCreator.Invoke(coreProvider);
            // Each returned drive keeps a reference to this manager through the handler, so its
            // events reach manager listeners for as long as it raises them.
            drive.ItemAddedOrUpdated += Drive_ItemAddedOrUpdated;
            return drive;
        }

        private void Drive_ItemAddedOrUpdated(object sender, AddOrUpdateEventArgs e)
        {
            // The manager becomes the sender; the event args, with their drive id and path, pass
            // through unchanged.
            ItemAddedOrUpdated?.Invoke(this, e);
        }

        private static IDrive CreateDrive(ICoreProvider coreProvider)
        {
            return new Drive(coreProvider);
        }
    }
}
