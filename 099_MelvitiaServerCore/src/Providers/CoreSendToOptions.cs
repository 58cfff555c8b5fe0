using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Server.Core.Service.ShellIntegration;
using RelativePath = Autodesk.Common.IO.RelativePath;
using Autodesk.Extensions;

namespace Melvitia.Server.Core.Providers
{
    /// <summary>
    /// Maps source item paths into the destination workspace when items are sent between
    /// workspaces.
    /// </summary>
    internal class SendToMappings
    {
        public ICoreProvider DestinationWorkspaceProvider { get; set; }

        public CoreItem DestinationRootFolder { get; set; }

        public RelativePath SourceVirtualMountPoint { get; set; }

        public string GetDestinationRelativePath(Item sourceItem)
        {
            // Non-addressable items are placed without the destination root folder prefix.
            bool ignoreDestinationRootFolder = !sourceItem.IsAddressable;
            var sourceRelativePath = new RelativePath((string)sourceItem.RelativePath);
            return GetDestinationRelativePath(sourceRelativePath, ignoreDestinationRootFolder);
        }
        
        public string GetDestinationRelativePath(RelativePath sourceRelativePath, bool ignoreDestinationRootFolder)
        {
            // Virtual source path (from drive) means that we are about to traverse a virtual object path, ghosted under the vm point. 
            // Normalize the path to relative from that point. For example, say c:\foo\bar\baz is the sync/drop folder. Instead of moving the 
            // entire path, we only want to move the part below the vm (and also add the virtual mount point, in case that differs)

            var sourceVirtualRelativePath = new RelativePath((string)sourceRelativePath);

            // The root folder is not prefixed when the caller asks to ignore it or when no root
            // folder is set.
            string destinationRootFolderRelativePath = ignoreDestinationRootFolder || DestinationRootFolder == null ? null : (string)DestinationRootFolder.RelativePath;

            if (SourceVirtualMountPoint != null)
            {
                // An empty mount point matches every path. Stripping the prefix, for example mount
                // "a" with source "a\b", leaves "\b".
                if (SourceVirtualMountPoint.Value.Length == 0 || sourceVirtualRelativePath.IsDescendentOf(SourceVirtualMountPoint))
                {
                    sourceVirtualRelativePath = new RelativePath(sourceVirtualRelativePath.Value.Remove(0, SourceVirtualMountPoint.Value.Length));
                }
                else if (DestinationWorkspaceProvider != null)
                {
                    var destinationRootFolderRelativePathString = DestinationRootFolder != null ? DestinationRootFolder.RelativePath.Value : string.Empty;
                    var executionContext = new CoreExecutionContext(null);

                    //Remap any DataPath overrides, since the Workspace might be attached to File system with different vault paths.
                    IDictionary<Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath, Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath> overrideMap = null;
                    // DestinationRootFolder is dereferenced here without a null check once
                    // WorkspaceFor is set.
                    var DataPathOverrideMap = DestinationWorkspaceProvider.WorkspaceFor != null ? DestinationWorkspaceProvider.WorkspaceFor.GetOverridePathPrefixForRelatedData(executionContext, new[] { new AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath((string)DestinationRootFolder.RelativePath) }) : overrideMap;
                    var overridePathPrefixForRelatedDataMapping = DataPathOverrideMap != null ? DataPathOverrideMap.Select(kvp => new RelativePathToRelativePath(kvp.Key, kvp.Value)).ToArray() : new RelativePathToRelativePath[0];

                    sourceVirtualRelativePath = new RelativePath(
                        (string)DestinationWorkspaceProvider.WorkspaceGetMappedPath(
                            executionContext,
                            (AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath)sourceRelativePath.Value,
                            (AddInFramework.DataSourceProviders.HostViews.V1500.RelativePath)destinationRootFolderRelativePathString,
                            overridePathPrefixForRelatedDataMapping));
                    // The mapped path already includes the destination root.
                    destinationRootFolderRelativePath = null;
                }
            }

            string destinationRootRelativePath = null;

            if (destinationRootFolderRelativePath != null)
            {
                // If we're supposed to add folder identified by the provider (that's this item), put it in
                destinationRootRelativePath = Path.Combine(destinationRootFolderRelativePath, sourceVirtualRelativePath.Value);
            }
            else
            {
                // what the heck... it's been nulled out? let's just put the item right where we're told
                destinationRootRelativePath = sourceVirtualRelativePath.Value;
            }

            return destinationRootRelativePath;
        }

        public RelativePath GetVirtualSourceRelativePath(string sourceRelativePath)
        {
            return GetVirtualSourceRelativePath(sourceRelativePath, SourceVirtualMountPoint);
        }
        
        /// <summary>
        /// Removes the mount point prefix only from paths inside it; other paths come back
        /// unchanged.
        /// </summary>
        public static RelativePath GetVirtualSourceRelativePath(string sourceRelativePath, RelativePath virtualMountPoint)
        {
            var sourceVirtualRelativePath = new RelativePath(sourceRelativePath);
            if (virtualMountPoint != null)
            {
                if (virtualMountPoint.Value.Length == 0 || sourceVirtualRelativePath.IsDescendentOf(virtualMountPoint))
                {
                    sourceVirtualRelativePath = new RelativePath(sourceVirtualRelativePath.Value.Remove(0, virtualMountPoint.Value.Length));
                }
            }

            return sourceVirtualRelativePath;
        }

        /// <summary>
        /// With no mount point set, nothing counts as outside.
        /// </summary>
        public bool IsOutsideTheConeOfVirtualMountPoint(RelativePath relativePath)
        {
            return !(SourceVirtualMountPoint == null || relativePath.IsDescendentOf(SourceVirtualMountPoint));
        }
    }
    
    // Wraps various state useful for the SendTo dialog and various methods
    internal class CoreSendToOptions
    {
        /// <summary>
        /// All flags start off, and Mappings is created once and cannot be replaced.
        /// </summary>
        public CoreSendToOptions()
        {
            Mappings = new SendToMappings();
            WillCheckForOverwrites = false;
            OnDemandProgress = false;
            BubbleGatheringReferencesErrors = false;
            BlockExit = false; // Blocking CLR exiting before we complete the Send To operation.
            ExpandFolders = false;
        }

        public SendToMappings Mappings { get; private set; }

        public bool WillCheckForOverwrites { get; set; }

        public CoreProvider.CoreProgressMonitor ChainedProgressMonitor { get; set; }
        
        public bool OnDemandProgress { get; set; }

        public IShellNotifier ShellNotifier { get; set; }

        public string InventorProjectFile { get; set; }
        
        // By default, Core will swallow any errors gathering references during drag/drop. This is good for
        // when a provider wants to say, "references might be inaccurate", but the whole operation will succeed.
        // This is bad for say, moving AutoCAD drawings over the top of XAML - we don't want Core to gather references
        // if a drawing isn't recognized (we don't want the entire send to silently fail)
        public bool BubbleGatheringReferencesErrors { get; set; }

        // Blocking CLR exiting before we complete the Send To operation.

        public bool BlockExit { get; set; }

        public bool ExpandFolders { get; set; }
    }
}
