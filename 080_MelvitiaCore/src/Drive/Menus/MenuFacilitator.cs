/*
 * Builds the full context menu for a selection by asking partial facilitators, looked up by Id,
 * for their options in a fixed order. It runs a chosen command by offering it to each partial
 * facilitator in turn. After every command attempt it raises MenuCommandExecutionAttempted with
 * the option id and the outcome, which MenuFacilitatorAnalytics records. Which optional groups
 * appear depends on the remote file system resolved from the drive type and on the naming standard
 * setting.
 */
namespace Melvitia.Core.Drive.Menus
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Autodesk.Common;
    using Autodesk.Common.IO;
    using Melvitia.Common.Contracts.FileSystem.Virtual;
    using Melvitia.Common.Contracts.Interfaces;
    using Melvitia.RemoteFileSystem.Contracts;

    /// <summary>
    /// Gets menus and manages execution of menu items that belong to the Virtual Drive.
    /// </summary>
    internal sealed class MenuFacilitator : IMenuFacilitator, IMenuFacilitatorReporter
    {
        private readonly IEnumerable<IPartialMenuFacilitator> partialMenuFacilitators;
        private readonly IRemoteFileSystemResolver remoteFileSystemResolver;
        private readonly IDriveSettings driveSettings;
        private readonly INamingStandardSettings namingStandardSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuFacilitator"/> class.
        /// </summary>
        /// <param name="partialMenuFacilitators">The menu facilitators.</param>
        /// <param name="driveSettings">Holds information about the Virtual Drive.</param>
        /// <param name="remoteFileSystemResolver">Obtains type information about the remote filesystem.</param>
        /// <param name="namingStandardSettings">Holds information about naming standard.</param>
        /// <exception cref="ArgumentNullException"></exception>
        public MenuFacilitator(IEnumerable<IPartialMenuFacilitator> partialMenuFacilitators, IDriveSettings driveSettings, IRemoteFileSystemResolver remoteFileSystemResolver, INamingStandardSettings namingStandardSettings)
        {
            this.partialMenuFacilitators = partialMenuFacilitators ?? throw new ArgumentNullException(nameof(partialMenuFacilitators));
            this.remoteFileSystemResolver = remoteFileSystemResolver ?? throw new ArgumentNullException(nameof(remoteFileSystemResolver));
            this.driveSettings = driveSettings ?? throw new ArgumentNullException(nameof(driveSettings));
            this.namingStandardSettings = namingStandardSettings ?? throw new ArgumentNullException(nameof(namingStandardSettings));
        }

        public event EventHandler<MenuCommandExecutionAttemptedEventArgs> MenuCommandExecutionAttempted;

        /// <inheritdoc/>
        public IEnumerable<IMenuOption> GetMenus(IEnumerable<FileSystemPath> selection)
        {
            var menuItems = new List<IMenuOption>();

            // Each requested Id must be registered, and the lookup result is checked with
            // GetNonNullOrThrow. Options are appended in call order, so the order of the calls
            // below is the menu order.
            void AddMenusFromFacilitator(MenuFacilitatorId id)
            {
                var facilitator = this.partialMenuFacilitators.FirstOrDefault(x => x.Id == id);
                Autodesk.Common.Exceptions.ExceptionUtils.GetNonNullOrThrow(facilitator, nameof(facilitator), "GetMenus");
                menuItems.AddRange(facilitator.GetMenus(selection));
            }

            var remoteFileSystem = this.remoteFileSystemResolver.GetRemoteFileSystem(this.driveSettings.DriveType);
            // The naming validator entry needs both remote support for the ISO naming standard and
            // the setting enabled; if either is false, the entry is left out.
            if (remoteFileSystem.SupportsISONamingStandard && this.namingStandardSettings.IsNamingStandardEnabled)
            {
                AddMenusFromFacilitator(MenuFacilitatorId.NamingValidator);
            }

            // Separators are added whether or not the neighbouring groups returned any options.
            menuItems.Add(MenuOption.GetSeparator());

            if (remoteFileSystem.SupportsOnDemandFileViewableProcessing)
            {
                AddMenusFromFacilitator(MenuFacilitatorId.ProcessViewable);
            }

            AddMenusFromFacilitator(MenuFacilitatorId.UploadReferences);
            menuItems.Add(MenuOption.GetSeparator());

            AddMenusFromFacilitator(MenuFacilitatorId.ViewOnline);
            AddMenusFromFacilitator(MenuFacilitatorId.CopyWebLink);
            AddMenusFromFacilitator(MenuFacilitatorId.LockUnlock);
            
            menuItems.Add(MenuOption.GetSeparator());

            AddMenusFromFacilitator(MenuFacilitatorId.DataPanel);
            AddMenusFromFacilitator(MenuFacilitatorId.Troubleshoot);

            return menuItems;
        }

        /// <inheritdoc/>
        public async Task<bool> TryExecuteCommandAsync(string menuOptionId, IEnumerable<FileSystemPath> selection, CancellationToken ct)
        {
            bool succeeded = false;
            // Facilitators are tried in the order of the injected collection, and the first one
            // returning true stops the loop. A facilitator also returns false when it owns the id
            // but fails, so a later facilitator is still offered the same id. With no match,
            // succeeded stays false.
            foreach (var command in this.partialMenuFacilitators)
            {
                if (await command.TryExecuteCommandAsync(menuOptionId, selection, ct))
                {
                    succeeded = true;
                    break;
                }
            }

            // The event is raised once per call for success and failure alike. It is not raised
            // when a facilitator throws, because the exception leaves the method first.
            this.MenuCommandExecutionAttempted?.Invoke(this, new MenuCommandExecutionAttemptedEventArgs(menuOptionId, succeeded));

            return succeeded;
        }
    }
}
