using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Core.SubscriptionManager;
using Melvitia.Core.Troubleshooting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Directory = Autodesk.Common.IO.Directory;


namespace Melvitia.Core.Drive.Menus
{

/// <summary>
/// Represents the TroubleshootingMenuFacilitator class
/// </summary>
internal sealed class TroubleshootingMenuFacilitator : IPartialMenuFacilitator, IMenuFacilitator
    {
        private readonly ITroubleshootingPresenter _troubleshootingPresenter;
        private readonly ITroubleshootingMenuFacilitatorSettings _troubleshootingMenuFacilitatorSettings;
        private readonly ISubscriptionManager _subscriptionManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="TroubleshootingMenuFacilitator"/> class
        /// </summary>
        /// <param name="troubleshootingPresenter"><see cref="ITroubleshootingPresenter"/></param>
        /// <param name="troubleshootingMenuFacilitatorSettings"><see cref="ITroubleshootingMenuFacilitatorSettings"/></param>
        /// <param name="subscriptionManager"><see cref="ISubscriptionManager"/></param>
        public TroubleshootingMenuFacilitator(ITroubleshootingPresenter troubleshootingPresenter, ITroubleshootingMenuFacilitatorSettings troubleshootingMenuFacilitatorSettings, ISubscriptionManager subscriptionManager)
        {
            troubleshootingPresenter.IsNotNull(nameof(troubleshootingPresenter));
            troubleshootingMenuFacilitatorSettings.IsNotNull(nameof(troubleshootingMenuFacilitatorSettings));

            _troubleshootingPresenter = troubleshootingPresenter;
            _troubleshootingMenuFacilitatorSettings = troubleshootingMenuFacilitatorSettings;
            _subscriptionManager = subscriptionManager;
        }

        /// <summary>
        /// Gets the id representing the facilitator
        /// </summary>
        public MenuFacilitatorId Id => MenuFacilitatorId.Troubleshoot;

        /// <inheritdoc />
        public IEnumerable<IMenuOption> GetMenus(IEnumerable<FileSystemPath> selection)
        {
            // Shown for every selection, including an empty one.
            return new MenuOption[] { new MenuOption(Properties.Resources.CmdTroubleshoot, MenuFacilitatorId.Troubleshoot.ToString(), false) };
        }

        /// <inheritdoc />
        public async Task<bool> TryExecuteCommandAsync(string menuOptionId, IEnumerable<FileSystemPath> selection, CancellationToken ct)
        {
            // Other facilitators' option ids are ignored, so the host can offer the same call to
            // each facilitator in turn.
            if (!menuOptionId.Equals(MenuFacilitatorId.Troubleshoot.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            // Only the first selected item decides which subscription the dialog is opened for.
            // An empty selection is treated as the workspace root.
            var path1 = selection.Select(p => p.Value).FirstOrDefault() ?? _troubleshootingMenuFacilitatorSettings.WorkspaceLocation;
            var fileRelativePath = Directory.TryGetRelativePathFromFullPath(_troubleshootingMenuFacilitatorSettings.WorkspaceLocation, path1);
            // The subscription comes from the out parameter; the dialog is shown with whatever it
            // holds, whether or not the path validated.
            _subscriptionManager.ValidatePath(_troubleshootingMenuFacilitatorSettings.DriveType, new RelativePath(fileRelativePath), out var subscription);
            await _troubleshootingPresenter.ShowTroubleshootingDialogAsync(subscription);
            return true;
        }
    }

    /// <summary>
    /// Represents the TroubleshootingMenuFacilitatorSettings class.
    /// </summary>
    public class TroubleshootingMenuFacilitatorSettings : ITroubleshootingMenuFacilitatorSettings
    {
        private readonly IDriveSettings _driveSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="TroubleshootingMenuFacilitatorSettings"/> class
        /// </summary>
        /// <param name="driveSettings"><see cref="IDriveSettings"/></param>
        public TroubleshootingMenuFacilitatorSettings(IDriveSettings driveSettings)
        {
            driveSettings.IsNotNull(nameof(driveSettings));

            _driveSettings = driveSettings;

        }

        /// <inheritdoc/>
        public string DriveType => _driveSettings.DriveType;

        /// <inheritdoc/>
        public string WorkspaceLocation => (string)_driveSettings.WorkspaceLocation;
    }
}
