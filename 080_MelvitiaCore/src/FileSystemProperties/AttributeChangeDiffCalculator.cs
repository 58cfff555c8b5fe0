/*
 * Compares freshly fetched remote file and folder properties against cached property entries and
 * classifies each attribute as initialized, changed or unchanged. Each public method walks a
 * sequence of (remote, cached) pairs, builds one result per item and stores it in a new dictionary
 * keyed by the item's id. Files get two independent verdicts, one for lock state and one for
 * compliance status, while folders get one, for naming standard. A null cached entry yields an
 * initialized verdict that carries the remote value.
 */
using System.Collections.Generic;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Core.Utils;

namespace Melvitia.Core.FileSystemProperties
{
    internal class AttributeChangeDiffCalculator : IAttributeChangeDiffCalculator
    {
        /// <summary>
        /// Returns an empty dictionary for an empty sequence. If two pairs share a FileId, the
        /// later pair's result replaces the earlier one, because the indexer assignment overwrites.
        /// </summary>
        public Dictionary<FileSystemId, FileAttributesChangeResult> FileAttributeDiff(IEnumerable<(RemoteFileProperties fileProperties, FileSystemPropertiesModel dbEntry)> joinedItems)
        {
            var resultDictionary = new Dictionary<FileSystemId, FileAttributesChangeResult>();

            foreach (var joinedItem in joinedItems)
            {
                var inputItem = joinedItem.fileProperties;
                var dbItem = joinedItem.dbEntry;

                // Lock and compliance are diffed separately, so one can be Changed while the other
                // is Unchanged for the same file.
                var lockDiff = CalculateLockDiff(inputItem, dbItem);
                var complianceDiff = CalculateComplianceDiff(inputItem, dbItem);
                resultDictionary[inputItem.FileId] = new FileAttributesChangeResult(lockDiff, complianceDiff);
            }

            return resultDictionary;
        }

        /// <summary>
        /// Only LockStatus decides the verdict, so a different owner or time with the same status
        /// still returns Unchanged, carrying the cached info rather than the remote one. For
        /// example, remote Locked against cached Unlocked gives Changed(remote info, cached info).
        /// </summary>
        private static AttributeChangeResult<IFileLockInformation> CalculateLockDiff(RemoteFileProperties inputItem,
            FileSystemPropertiesModel? dbItem)
        {
            var currentLockInfo = new FileLockInformation(inputItem.LockStatus, inputItem.LockOwner, inputItem.LockTime);
            if (dbItem == null)
            {
                return new AttributeChangeResult<IFileLockInformation>.AttributeInitialized(currentLockInfo);
            }

            // The cached lock time is kept as a string, so it is decoded before the previous-state
            // info is built.
            var dbLockInfo = new FileLockInformation(dbItem.LockStatus, dbItem.LockOwner, DateTimeDecoder.DecodeDateTime(dbItem.LockTime));

            if (currentLockInfo.LockStatus != dbItem.LockStatus)
            {
                return new AttributeChangeResult<IFileLockInformation>.AttributeChanged(currentLockInfo, dbLockInfo);
            }

            return new AttributeChangeResult<IFileLockInformation>.AttributeUnchanged(dbLockInfo);
        }

        private static AttributeChangeResult<IFileComplianceInformation> CalculateComplianceDiff(RemoteFileProperties inputItem,
            FileSystemPropertiesModel? dbItem)
        {
            // Only the compliance status is copied from the remote record into a fresh info
            // object. Unchanged returns the cached value.
            var currentComplianceStatus = new FileComplianceInformation(inputItem.FileCompliance.ComplianceStatus);
            if (dbItem == null)
            {
                return new AttributeChangeResult<IFileComplianceInformation>.AttributeInitialized(currentComplianceStatus);
            }

            var dbComplianceInfo = new FileComplianceInformation(dbItem.FileCompliance.ComplianceStatus);
            if (currentComplianceStatus.ComplianceStatus != dbItem.FileCompliance.ComplianceStatus)
            {
                return new AttributeChangeResult<IFileComplianceInformation>.AttributeChanged(currentComplianceStatus, dbComplianceInfo);
            }

            return new AttributeChangeResult<IFileComplianceInformation>.AttributeUnchanged(dbComplianceInfo);
        }

        public Dictionary<FileSystemId, FolderAttributesChangedResult> FolderAttributeDiff(
            IEnumerable<(RemoteFolderProperties folderProperties, FileSystemPropertiesModel? dbEntry)> joinedItems)
        {
            var resultDictionary = new Dictionary<FileSystemId, FolderAttributesChangedResult>();

            foreach (var item in joinedItems)
            {
                var inputItem = item.folderProperties;
                var dbItem = item.dbEntry;

                // Folders are compared only on HasNamingStandard, so different standard lists that
                // are both present or both absent count as Unchanged. Unlike the file diffs,
                // Unchanged here carries the remote value.
                var aNamingStandard = new FolderNamingStandard(inputItem.NamingStandard.NamingStandards);

                if (dbItem == null)
                {
                    resultDictionary[inputItem.FolderId] =
                        new FolderAttributesChangedResult(
                            new AttributeChangeResult<IFolderNamingStandard>.AttributeInitialized(aNamingStandard));
                }
                else if (aNamingStandard.HasNamingStandard != dbItem.NamingStandard.HasNamingStandard)
                {
                    var bNamingStandard = new FolderNamingStandard(dbItem.NamingStandard.NamingStandards);
                    resultDictionary[inputItem.FolderId] =
                        new FolderAttributesChangedResult(
                            new AttributeChangeResult<IFolderNamingStandard>.AttributeChanged(aNamingStandard,
                                bNamingStandard));
                }
                else
                {
                    resultDictionary[inputItem.FolderId] =
                        new FolderAttributesChangedResult(
                            new AttributeChangeResult<IFolderNamingStandard>.AttributeUnchanged(aNamingStandard));
                }
            }

            return resultDictionary;
        }
    }
}
