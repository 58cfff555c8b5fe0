/*
 * Adapts four delegates to ICreateFileJobInfo, so a caller can supply the parent folder, the
 * reference lists and the completion handling for a CreateFileJob as lambdas. Each getter calls
 * its delegate afresh on every call, with no caching here. OnCompletion forwards the remote file
 * and the uploaded write time unchanged.
 */
using System;
using System.Collections.Generic;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.JobProcessor
{
    internal class CreateFileJobInfoFunctions : ICreateFileJobInfo
    {
        public CreateFileJobInfoFunctions(
            Action<IRemoteFile, DateTime> onCompletion,
            Func<IFileSystemId> getParentFolderId,
            Func<IEnumerable<IFileSystemReference>> getReferenceIds,
            Func<IEnumerable<IFileSystemReference>> getCircularReferenceParentIds)
        {
            // All four delegates are required, so a null one fails at construction instead of when
            // the job runs.
            Check.IsNotNull(getParentFolderId, nameof(getParentFolderId));
            Check.IsNotNull(getCircularReferenceParentIds, nameof(getCircularReferenceParentIds));
            Check.IsNotNull(getReferenceIds, nameof(getReferenceIds));
            Check.IsNotNull(onCompletion, nameof(onCompletion));

            _getParentFolderId = getParentFolderId;
            _getCircularReferenceParentIds = getCircularReferenceParentIds;
            _getReferenceIds = getReferenceIds;
            _onCompletion = onCompletion;
        }

        /// <summary>
        /// Both reference lists come straight from their delegates. CreateFileJob caches the normal
        /// reference list itself, but it reads the circular-parent list on every upload.
        /// </summary>
        public IEnumerable<IFileSystemReference> GetCircularReferenceParentIds()
            => _getCircularReferenceParentIds.Invoke();

        public IFileSystemId GetParentFolderId() => _getParentFolderId.Invoke();

        public IEnumerable<IFileSystemReference> GetReferenceIds() => _getReferenceIds.Invoke();

        public void OnCompletion(IRemoteFile remoteFile, DateTime uploadedLastWriteTimeUtc)
        {
            _onCompletion.Invoke(remoteFile, uploadedLastWriteTimeUtc);
        }

        private readonly Func<IFileSystemId> _getParentFolderId;
        private readonly Func<IEnumerable<IFileSystemReference>> _getCircularReferenceParentIds;
        private readonly Func<IEnumerable<IFileSystemReference>> _getReferenceIds;
        private readonly Action<IRemoteFile, DateTime> _onCompletion;
    }
}
