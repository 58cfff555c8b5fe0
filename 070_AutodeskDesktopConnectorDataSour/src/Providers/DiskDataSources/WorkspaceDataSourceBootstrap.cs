/*
 * Serves calls made through the V1400 provider-view IWorkspaceDataSource interface by forwarding
 * them to the WorkspaceDataSource held in the base class's Implementation. Each method first
 * converts its provider-view paths and references into Autodesk.Common.IO or DiskConnector types.
 * It then passes a lambda that calls the matching Implementation method to ApiWrapper.Execute,
 * together with the logger, Implementation.ExecuteApiMethodWrapper and the method's name.
 * DoDwgsRequireInventorProjectFile is the one method that converts inside the lambda rather than
 * before it. Implementation must be set before any call, because every method reads
 * Implementation.ExecuteApiMethodWrapper directly.
 */
using System;
using System.Linq;
using Autodesk.Common.Logging;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;
using ILogger = Autodesk.Common.Logging.ILogger;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DiskDataSources
{
    /// <summary>
    /// This is an abstract class which implements the IWorkspaceDataSource 
    /// interface. It encapsulates the internal workings of the interface, 
    /// acting as a boundary object for itself and the API functions.
    /// </summary>
    public abstract class WorkspaceDataSourceBootstrap : DriveDataSourceBootstrapBase, IWorkspaceDataSource
    {
        /// <summary>
        /// Null-conditional access makes this null, rather than throwing, when Implementation or
        /// its CoreServices is missing. It is looked up again on every call.
        /// </summary>
        private ILogger Logger => Implementation?.CoreServices?.Logger;


        /// <summary>
        /// Get or set the contained implementation for this instance.
        /// </summary>
        public new WorkspaceDataSource Implementation
        {
            // The cast throws InvalidCastException if the base holds an implementation of another
            // type; a null value passes through as null.
            get { return (WorkspaceDataSource)base.Implementation; }
            // Stores into the base property, so this class and its base share one implementation
            // object.
            set { base.Implementation = value; }
        }

        #region IWorkspaceDataSource Implementation

        public string RelativePathToFullPath(RelativePath relativePath)
        {
            // The conversion runs before ApiWrapper.Execute is called, so any exception it throws
            // does not pass through that wrapper.
            var convertedRelativePath = new Autodesk.Common.IO.RelativePath(relativePath);
            return ApiWrapper.Execute(() => Implementation.RelativePathToFullPath(convertedRelativePath),
                                      Logger,
                                      null,
                                      Implementation.ExecuteApiMethodWrapper,
                                      "RelativePathToFullPath");
        }

        public void CreateDummyFiles(RelativePath[] paths)
        {
            // ToList converts every path immediately. A null array makes Select throw
            // ArgumentNullException before the wrapper is reached.
            var convertedRelativePaths = paths.Select(p => new Autodesk.Common.IO.FileRelativePath(p)).ToList();
            ApiWrapper.Execute(() => { Implementation.CreateDummyFiles(convertedRelativePaths); },
                               Logger,
                               null,
                               Implementation.ExecuteApiMethodWrapper,
                               "CreateDummyFiles");
        }

        public void SetJunctionPoint(FolderPath junctionPoint)
        {
            var convertedFolderPath = new Autodesk.Common.IO.FolderPath(junctionPoint);
            ApiWrapper.Execute(() => { Implementation.SetJunctionPoint(convertedFolderPath); },
                               Logger,
                               null,
                               Implementation.ExecuteApiMethodWrapper,
                               "SetJunctionPoint");
        }

        public void FixReferences(FilePath fileToFix, FilePath finalDestinationPath, string inventorProjectFileFullPath, UpdatedReference[] updatedReferences)
        {
            var convertedFileToFix = new Autodesk.Common.IO.FilePath(fileToFix);
            var convertedFinalDestination = new Autodesk.Common.IO.FilePath(finalDestinationPath);
            // updatedReferences must be non-null. Each entry is rebuilt as a
            // DiskConnector.UpdatedReference from its Id and Path.
            var convertedUpdatedReferences = updatedReferences.Select(ur => new DiskConnector.UpdatedReference(ur.Id, ur.Path)).ToArray();
            // Only the project file is optional: null stays null, while the file to fix and the
            // final destination are always converted.
            var convertedInventorProjectFileFullPath = inventorProjectFileFullPath != null
                                                           ? new Autodesk.Common.IO.FilePath(inventorProjectFileFullPath)
                                                           : null;
            ApiWrapper.Execute(() => { Implementation.FixReferences(convertedFileToFix, convertedFinalDestination, convertedInventorProjectFileFullPath, convertedUpdatedReferences); },
                               Logger,
                               null,
                               Implementation.ExecuteApiMethodWrapper,
                               "FixReferences");
        }

        public RelativePath GetMappedPath(RelativePath sourceRelativePath, RelativePath defaultRelativePath,
                                          RelativePathToRelativePath[] pathPrefixOverrides)
        {
            var convertedSourceRelativePath = new Autodesk.Common.IO.RelativePath(sourceRelativePath);
            var convertedDefaultRelativePath = new Autodesk.Common.IO.RelativePath(defaultRelativePath);
            // Builds a map from each Path1 to its Path2. Two overrides whose Path1 values are
            // equal under RelativePath's equality make ToDictionary throw ArgumentException, and a
            // null array throws ArgumentNullException.
            var convertedPathPrefixOverrides = pathPrefixOverrides.ToDictionary(rp2rp => new Autodesk.Common.IO.RelativePath(rp2rp.Path1), rp2rp => new Autodesk.Common.IO.RelativePath(rp2rp.Path2));

            // The implementation returns an Autodesk.Common.IO path, which is wrapped back into
            // the provider-view RelativePath before being returned.
            return new RelativePath(ApiWrapper.Execute(() => Implementation.GetMappedPath(convertedSourceRelativePath,
                                                                                          convertedDefaultRelativePath,
                                                                                          convertedPathPrefixOverrides),
                                                       Logger,
                                                       null,
                                                       Implementation.ExecuteApiMethodWrapper,
                                                       "GetMappedPath"));
        }

        public void OverrideRootPathLength(int length)
        {
            // The length is passed on unchanged; any range limits are left to Implementation.
            ApiWrapper.Execute(() => { Implementation.OverrideRootPathLength(length); },
                               Logger,
                               null,
                               Implementation.ExecuteApiMethodWrapper,
                               "OverrideRootPathLength");
        }

        public bool DoDwgsRequireInventorProjectFile(FilePath[] dwgFiles)
        {
            // This explicit check fails fast with a message naming dwgFiles. In the other array
            // methods, a null array is instead caught by LINQ's own argument check.
            if (dwgFiles == null)
            {
                throw new ArgumentNullException("dwgFiles");
            }
            return ApiWrapper.Execute(() => DoDwgsRequireInventorProjectFile_(dwgFiles),
                                      Logger,
                                      null,
                                      Implementation.ExecuteApiMethodWrapper,
                                      "DoDwgsRequireInventorProjectFile");
        }

        /// <summary>
        /// Kept separate so that both the conversion and the query run inside the wrapped call. As
        /// a result, a failure while converting any element goes through ApiWrapper.Execute.
        /// </summary>
        private bool DoDwgsRequireInventorProjectFile_(FilePath[] dwgFiles)
        {
            var convertedDwgFiles = dwgFiles.Select(df => new Autodesk.Common.IO.FilePath(df)).ToArray();
            return Implementation.DoDwgsRequireInventorProjectFile(convertedDwgFiles);
        }
        #endregion

    }
}
