/*
 * Builds the key/value properties shown for a remote file in a data panel. ExecuteAsync skips
 * anything whose metadata is not in File format. It then fetches the raw sync item through
 * GetFileImplementation's static helper. If that item is a FileSyncItem, it returns version, size,
 * created date and modified date as display strings. Every result, including the empty ones, uses
 * a case-insensitive key comparer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

using Autodesk.HttpClient.L2FS.Responses.Entities;

using Melvitia.Common.Utilities.Display;
using Melvitia.RemoteFileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.L2FS.Properties;

#pragma warning disable SA1600  // Elements must be documented

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    /// <summary>
    /// Implementation for Data Explorer Properties to the hosting application.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1401:Fields must be private", Justification = "To be removed once we get Roslyn 1.2 support")]
    internal class GetDataExplorerProperties : IGetDataExplorerPropertiesImplementation
    {
        private IProjectInfoCacheReader     projectInfoCache;
        private IL2FSClient                 l2fsClient;

        /// <summary>
        /// Only the cache and L2FS client are stored, since they are all the static helper below
        /// needs.
        /// </summary>
        public GetDataExplorerProperties(IProjectInfoCacheReader projectInfoCache, IL2FSClient l2fsClient, IGetReferencedItemsImplementation getReferencedItemsImpl)
        {
            this.projectInfoCache = projectInfoCache;
            this.l2fsClient = l2fsClient;
        }

        public async Task<IDictionary<string, string>> ExecuteAsync(FileSystemId fileSystemId, IRequestIdBuilder requestIdBuilder, CancellationToken cancellationToken)
        {
            var metaData = MetaData.Deserialize(fileSystemId.MetaData);
            // Folders, hubs and other non-file ids return an empty dictionary without any service
            // call.
            if (metaData.Format != MetaDataFormat.File)
            {
                return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            }

            // The shared helper is given this class's cache and client. There is no ConfigureAwait
            // here, so the continuation resumes on the caller's context if one exists.
            var syncItem = await GetFileImplementation.GetRawFileImplementationAsync(this.projectInfoCache, this.l2fsClient, requestIdBuilder, fileSystemId, cancellationToken);
            // Size is only available on FileSyncItem, so any other item type returns an empty
            // dictionary instead of a partial one.
            var fileSyncItem = syncItem as FileSyncItem;
            if (fileSyncItem == null)
            {
                return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            }

            // Keys are localized resource strings. The dates come from the base SyncItem, while
            // the size comes from the FileSyncItem view of the same object.
            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { Resources.DataPanelPropertyNameVersion, FormatVersion(syncItem) },
                { Resources.DataPanelPropertyNameFileSize, FormatFileSize(fileSyncItem) },
                { Resources.DataPanelPropertyNameCreateDateCloud, FormatDate(syncItem.CreatedDate) },
                { Resources.DataPanelPropertyNameModifiedDateCloud, FormatDate(syncItem.LastModifiedDate) },
            };
        }

        private static string FormatVersion(SyncItem syncItem)
        {
            // A version numbered 3 becomes "V3". A missing version yields an empty string instead
            // of throwing.
            return syncItem.Components.Version != null ? string.Format(CultureInfo.CurrentCulture, "V{0}", syncItem.Components.Version.Number) : string.Empty;
        }

        private static string FormatFileSize(FileSyncItem syncItem)
        {
            // Size is passed as the format argument, so FileSizeFormatProvider alone decides units
            // and rounding for the displayed text.
            var fileSize = syncItem.Size;
            var fileSizeFormatProvider = new FileSizeFormatProvider();

            return string.Format(fileSizeFormatProvider, "{0}", fileSize);
        }

        private static string FormatDate(DateTimeOffset dateTime)
        {
            // The time is converted to the local time zone and formatted in the current culture's
            // long date and time patterns.
            return dateTime.LocalDateTime.ToLongDateString() + " " + dateTime.LocalDateTime.ToLongTimeString();
        }
    }
}
