using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Server.Core;
using Melvitia.VirtualFileSystem.Contracts;
using IInteractive = Melvitia.Common.Contracts.Interfaces.IInteractive;

namespace Melvitia.Applications.Tray.ShellBoost
{
    /// <summary>
    /// Factory class to create instances of <see cref="IDriveErrorHandler"/>.
    /// </summary>
    internal sealed class DriveErrorHandlerFactory : IDriveErrorHandlerFactory
    {
        #region Private

        private readonly IInteractive _interactiveHandler;
        private readonly IDesktopNotificationService _desktopNotificationService;

        #endregion //Private

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="DriveErrorHandlerFactory"/>
        /// </summary>
        /// <param name="interactiveHandler">The <see cref="IInteractive"/> instance to pass to the drives communication.</param>
        /// <param name="desktopNotificationService">The <see cref="IDesktopNotificationService"/> instance that handles getting notifications from the system.</param>
        public DriveErrorHandlerFactory(IInteractive interactiveHandler, IDesktopNotificationService desktopNotificationService)
        {
            Check.IsNotNull(interactiveHandler, nameof(interactiveHandler));
            Check.IsNotNull(desktopNotificationService, nameof(desktopNotificationService));

            _interactiveHandler = interactiveHandler;
            _desktopNotificationService = desktopNotificationService;
        }

        #endregion //Constructor

        #region IDriveErrorHandlerFactory implementation

        /// <summary>
        /// Each call creates a new handler that subscribes to the drive; the caller owns it and
        /// must dispose it to unsubscribe.
        /// </summary>
        public IDriveErrorHandler CreateErrorHandlerForDrive(IMountedDrive drive)
        {
            Check.IsNotNull(drive, nameof(drive));

            return new DriveErrorHandler(drive, _interactiveHandler, _desktopNotificationService);
        }
        #endregion //IDriveErrorHandlerFactory implementation
    }
}
