/*
 * Adds a View Online command for the selection. Building the menu and executing it both go through
 * the base class's CheckIncludeCommand. Execution then asks the base class for the unescaped URL
 * and starts it through IProcessMethods, logging refusals and success.
 */
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.FileSystem.Virtual;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using static Melvitia.Common.Utilities.Tags;

using FileSystemObjectExtendedInformationDictionary = System.Collections.Generic.IDictionary<Autodesk.Common.IO.FileSystemPath, Melvitia.FileSystem.Common.Contracts.IFileSystemObjectExtendedInformation>;
using ISubscriptionManager = Melvitia.Core.SubscriptionManager.ISubscriptionManager;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;
using Melvitia.Core.SubscriptionManager;

namespace Melvitia.Core.Drive.Menus;

/// <summary>
/// The view online command facilitator for the open url command.
/// </summary>
internal sealed class ViewOnlineMenuFacilitator : ViewOnlineMenuFacilitatorBase
{
    /// <summary>
    /// Starts the URL. This is the only dependency not handed to the base class.
    /// </summary>
    private readonly IProcessMethods _processMethods;

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewOnlineMenuFacilitator"/> class.
    /// </summary>
    /// <param name="driveSettings"><see cref="IDriveSettings"/></param>
    /// <param name="remoteFileSystemResolver"><see cref="IRemoteFileSystemResolver"/></param> 
    /// <param name="subscriptionManager"><see cref="ISubscriptionManager"/></param>
    /// <param name="dispatcher"><see cref="IVirtualFileSystemDispatcher"/></param>
    /// <param name="processMethods"><see cref="IProcessMethods"/></param>
    /// <param name="logger"><see cref="ILogger"/></param>
    /// <param name="fileSystem"><see cref="IFileSystem"/></param>
    /// <param name="fileSystemItemStatusResolver"><see cref="IFileSystemItemStatusResolver"/></param>
    public ViewOnlineMenuFacilitator(IDriveSettings driveSettings, IRemoteFileSystemResolver remoteFileSystemResolver, ISubscriptionManager subscriptionManager, IVirtualFileSystemDispatcher dispatcher, IProcessMethods processMethods, ILogger logger, IFileSystem fileSystem, IFileSystemItemStatusResolver fileSystemItemStatusResolver)
        : base(driveSettings, remoteFileSystemResolver, subscriptionManager, dispatcher, logger, fileSystem, fileSystemItemStatusResolver)
    {
        _processMethods = processMethods;
    }

    /// <inheritdoc />
    public override MenuFacilitatorId Id => MenuFacilitatorId.ViewOnline;

    /// <inheritdoc />
    public override IEnumerable<IMenuOption> GetMenus(IEnumerable<FileSystemPath> selection)
    {
        // A failed check gives an empty array and no option.
        var result = CheckIncludeCommand(selection);
        if (!result)
        {
            return Array.Empty<IMenuOption>();
        }

        return new MenuOption[]
        {
                new MenuOption(Properties.Resources.CmdViewOnline, MenuFacilitatorId.ViewOnline.ToString(), false)
        };
    }

    /// <inheritdoc />
    public override async Task<bool> TryExecuteCommandAsync(string menuOptionId, IEnumerable<FileSystemPath> selection, CancellationToken ct)
    {
        // Case-insensitive comparison with the enum name set as the option id in GetMenus.
        if (!menuOptionId.Equals(MenuFacilitatorId.ViewOnline.ToString(), StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        // The selection is checked again at execution time. A failing selection is logged as an
        // error with the facilitator id and refused.
        var cmdViewImpl = CheckIncludeCommand(selection);
        if (!cmdViewImpl)
        {
            _logger.Error(Commands, "Failed to execute {menuItemId}; item selection was not valid", Id);
            return false;
        }

        // A null URL ends the command with false. Unlike a failed check, nothing is logged here.
        var url = await TryGetUnescapedUrlAsync(selection, ct);
        if (url is null)
        {
            return false;
        }

        // Only reached with a non-null URL.
        _processMethods.Start(url);

        // Logs the menuOptionId as received as the operation name, along with the URL.
        _logger.Information(Commands, "{operation} operation executed; opened URL in browser {url}", menuOptionId, url);
        return true;
    }
}
