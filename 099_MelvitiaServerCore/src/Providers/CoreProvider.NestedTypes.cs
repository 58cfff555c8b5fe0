/*
 * Holds nested types and members of the core provider. A progress monitor finds icons for source
 * items and checks at disposal whether its job ran every step. ResultIcon turns an IconFile into
 * icon bytes, and CoreItemAndFile pairs a provider item with a local file, its size and its
 * download response. CoreProviderCommands holds the command Id constants and builds command
 * objects, and reaches the workspace monitor through the provider's facilities.
 */
using System;
using System.Drawing;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using Autodesk.Common.Logging;
using Autodesk.Common.Windows.Extensions;
using Autodesk.Common.Windows.Imaging;
using Autodesk.Extensions;
using Autodesk.Extensions.OpenTracing;
using Melvitia.AddIns.Host.Maf;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Bridges;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Server.Core.Configuration;
using Melvitia.Server.Core.Extensions;
using Melvitia.Server.Core.Messaging;
using Melvitia.Server.Core.Properties;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Utils;
using Item = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Item;
using Melvitia.Server.WorkspaceMonitor;
using Melvitia.Server.Core.WorkspaceMonitor;
using Melvitia.RemoteFileSystem.Contracts;
using ILogger = Autodesk.Common.Logging.ILogger;
using IIcon = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.IIcon;
using LogType = Autodesk.Common.Logging.LogType;
using Command = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.Command;

namespace Melvitia.Server.Core.Providers
{
    internal sealed partial class CoreProvider : ICoreProvider, IDisposable
    {
        internal sealed partial class CoreProgressMonitor : IDisposable
        {
            /// <summary>
            /// The item's own icon file is tried first. When ToIcon gives null, the large shell
            /// icon for the item's shell path is used, which is built from the provider and the
            /// item's relative path.
            /// </summary>
            private static Icon GetIconForSourceItem(ICoreProvider sourceProvider, CoreItem sourceItem)
            {
                IconFile iconFile = sourceItem.MainItem.IconFile;
                Icon icon = iconFile.ToIcon();
                if (icon != null)
                {
                    return icon;
                }

                string path = sourceItem.RelativePath;
                string shellPath = Service.DesktopConnectorService.vtip.DesktopConnectorService.ShellPathFromProviderRelativePath(sourceProvider, path);
                icon = ThumbnailAndIconUtilities.GetIcon(shellPath, ThumbnailAndIconUtilities.IconSize.Large);
                return icon;
            }

            public void Dispose()
            {
                // A warning is raised only for a job that did not fail, was not cancelled,
                // declared at least one step and finished a different number of steps than it
                // declared. For example, 5 declared and 3 completed gives the warning, while 0
                // declared never does.
                if (!_stepsFailed && !_cancellationToken.IsCancellationRequested && _numberOfSteps > 0 && _stepsCompleted != _numberOfSteps)
                {
                    TrayNotifier.ShowBalloonDebug("Not all of the steps in the job were completed", TrayNotifier.PostType.Error);
                    Logger?.Log(LogType.Warning, Tags.CoreProvider, new[] { KeyValuePairUtils.CreateStringPair("NumberOfSteps", _numberOfSteps), KeyValuePairUtils.CreateStringPair("StepsCompleted", _stepsCompleted) }, "Not all of the steps in the job were completed");
                }

                // _cancellationToken is disposed only when this monitor has no chained monitor.
                if (_chainedProgressMonitor == null)
                {
                    _cancellationToken.Dispose();
                }
            }

            private ILogger Logger => _executionContext?.Logger;
        }

        internal class ResultIcon : IIcon
        {
            public byte[] Content { get; private set; }

            public IconFile File { get; private set; }

            /// <summary>
            /// If the icon file gives no icon, both Content and File stay null. Otherwise the icon
            /// is turned into bytes and then disposed by the using block.
            /// </summary>
            public ResultIcon(IconFile iconFile)
            {
                using (Icon icon = iconFile.ToIcon())
                {
                    if (icon == null)
                    {
                        Content = null;

                        return;
                    }

                    this.File = iconFile;
                    this.Content = icon.ToByteArray();
                }
            }
        }

#region ICoreProvider Interface

        public class CoreItemAndFile
        {
            public Item ProviderItem { get; set; }
            public string FileName { get; set; }
            public long FileSize { get; set; }
            public DownloadResponse DownloadData { get; set; }

            public CoreItemAndFile(Item providerItem, string fileName, long fileSize, DownloadResponse downloadData)
            {
                this.ProviderItem = providerItem;
                this.FileName = fileName;
                this.FileSize = fileSize;
                this.DownloadData = downloadData;
            }

            /// <summary>
            /// The size is read from disk, so the file must already exist. A missing file throws
            /// ArgumentOutOfRangeException naming "fileName".
            /// </summary>
            public CoreItemAndFile(Item providerItem, string fileName, DownloadResponse downloadData)
            {
                this.ProviderItem = providerItem;
                this.FileName = fileName;
                this.DownloadData = downloadData;

                if (File.Exists(fileName))
                {
                    this.FileSize = new FileInfo(fileName).Length;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("fileName");
                }
            }
        }

        internal partial class CoreProviderCommands
        {
            #region Constants

            internal const string DeleteCommandId = "Platform.Delete";
            internal const string OpenCommandId = "Platform.Open";
            internal const string SynchronizeCommandId = "Platform.Sync";
            internal const string DownloadCommandId = "Platform.Download";
            internal const string SignOutCommandId = "Platform.SignOut";
            internal const string SignInCommandId = "Platform.SignIn";
            internal const string ClearCacheCommandId = "Platform.ClearCache";
            internal const string NewFolderCommandId = "Platform.NewFolder";
            internal const string AboutCommandId = "Platform.About";
            /// <summary>
            /// Unlike the other Ids, this one has no "Platform." prefix.
            /// </summary>
            internal const string RenameCommandId = "Rename";

            #endregion Constants

            /// <summary>
            /// Built once for each CoreProviderCommands instance with the default CommandType. It
            /// is marked as the start of a command group.
            /// </summary>
            private readonly Command NewFolderCommand = CreateCommand(NewFolderCommandId, Properties.Resources.CommandTextNewFolderInPlace, default(CommandType), true);

            private readonly ICoreProvider _provider;
            private readonly ILogger _logger;

            public CoreProviderCommands(ICoreProvider provider)
            {
                this._provider = provider;
                // If the provider or its logger is null, _logger stays null.
                this._logger = provider?.Logger?.CreateContextLogger(Tags.Commands);
            }

            /// <summary>
            /// These properties read through _provider on every access instead of being cached, so
            /// each one returns whatever the provider holds at that moment.
            /// </summary>
            private IFacilities Facilities => this._provider.Facilities;

            private IMelvitiaWorkspaceMonitor MelvitiaWorkspaceMonitor => this.Facilities.MelvitiaWorkspaceMonitor;

            private IWorkspaceMonitor WorkspaceMonitor => this.MelvitiaWorkspaceMonitor.WorkspaceMonitor;

            private static Command CreateCommand(string id, string displayName, CommandType commandType, bool isBeginningOfGroup)
            {
                return new Command(id, displayName, null, isBeginningOfGroup, true, false, false, false, commandType, null);
            }
        }
#endregion

    }
}
