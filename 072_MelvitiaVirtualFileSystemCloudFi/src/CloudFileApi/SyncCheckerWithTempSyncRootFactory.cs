/*
 * Builds checkers that report whether a file's cloud placeholder is in sync. Each checker connects
 * the sync roots when it is constructed and disconnects them on Dispose, so a caller should
 * dispose each checker it gets from Create. To check a file, the checker confirms that the file
 * exists, reads its find data with FindFirstFileEx, and asks the cloud filter API for the
 * placeholder state.
 */
using System;
using System.IO;

using Autodesk.Common.IO;
using Melvitia.Common.Windows;
using Melvitia.VirtualFileSystem.Contracts;
using Vanara.Extensions;
using Vanara.PInvoke;
using static Vanara.PInvoke.CldApi;
using static Vanara.PInvoke.Kernel32;

namespace CloudFileApi
{
    internal sealed class SyncCheckerWithTempSyncRootFactory : ISyncCheckerWithTempSyncRootFactory
    {
        #region Constructors

        /// <summary>
        /// Dependencies are stored without null checks; a null argument only throws
        /// ArgumentNullException when Create builds a checker.
        /// </summary>
        public SyncCheckerWithTempSyncRootFactory(
            ISyncRootConnection syncRootConnection,
            IFileSystem fileSystem,
            ICloudFilterApi cloudFilterApi,
            IKernel32 kernel32)
        {
            _syncRootConnection = syncRootConnection;
            _fileSystem = fileSystem;
            _cloudFilterApi = cloudFilterApi;
            _kernel32 = kernel32;
        }

        #endregion
        #region Public Methods

        public ISyncCheckerWithTempSyncRootFactory.ISyncChecker Create()
        {
            // Each call returns a new, already connected checker, and all checkers from one
            // factory receive the same connection instance.
            return new SyncChecker(_syncRootConnection, _fileSystem, _cloudFilterApi, _kernel32);
        }

        #endregion

        internal sealed class SyncChecker : ISyncCheckerWithTempSyncRootFactory.ISyncChecker, IDisposable
        {
            #region Constructors

            public SyncChecker(
                ISyncRootConnection syncRootConnection,
                IFileSystem fileSystem,
                ICloudFilterApi cloudFilterApi,
                IKernel32 kernel32)
            {
                _syncRootConnection = syncRootConnection ?? throw new ArgumentNullException(nameof(syncRootConnection));
                _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
                _kernel32 = kernel32 ?? throw new ArgumentNullException(nameof(kernel32));
                _cloudFilterApi = cloudFilterApi ?? throw new ArgumentNullException(nameof(cloudFilterApi));

                // Connecting in the constructor means a checker is ready to use as soon as it
                // exists.
                _syncRootConnection.ConnectSyncRoots();
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Disconnects the shared connection object that the constructor connected.
            /// </summary>
            public void Dispose() => _syncRootConnection.DisconnectSyncRoots();

            /// <summary>
            /// Returns true only when the file exists, the find succeeds and the placeholder state
            /// has the in-sync flag; every other outcome yields false or an exception.
            /// </summary>
            public bool GetFilePlaceholderSynced(FilePath path)
            {
                var findData = default(WIN32_FIND_DATA);
                try
                {
                    // A missing file is reported as not synced rather than as an error.
                    if (_fileSystem.FileExists((string)(FileSystemPath)path) == false)
                    {
                        return false;
                    }

                    // The handle only confirms that the search succeeded and is disposed at once;
                    // the find data from the out parameter is what gets read afterwards.
                    using (var findHandle = _kernel32.FindFirstFileEx(
                        (string)(FileSystemPath)path,
                        FINDEX_INFO_LEVELS.FindExInfoBasic,
                        out findData,
                        FINDEX_SEARCH_OPS.FindExSearchNameMatch,
                        IntPtr.Zero,
                        0))
                    {
                        if (findHandle.IsInvalid)
                        {
                            return false;
                        }
                    }

                    // Other state bits are ignored: a state with the in-sync flag plus other flags
                    // still yields true.
                    return _cloudFilterApi.GetPlaceholderStateFromFindData(ref findData)
                        .IsFlagSet(CF_PLACEHOLDER_STATE.CF_PLACEHOLDER_STATE_IN_SYNC);
                }
                catch (CloudFileApiException e) when (e.InnerException is FileNotFoundException ||
                                                      e.InnerException is UnauthorizedAccessException)
                {
                    return false;
                }
            }

            #endregion

            #region Non-Public Members

            private readonly ISyncRootConnection _syncRootConnection;
            private readonly IFileSystem _fileSystem;
            private readonly IKernel32 _kernel32;
            private readonly ICloudFilterApi _cloudFilterApi;

            #endregion
        }

        #region Non-Public Members

        private readonly ISyncRootConnection _syncRootConnection;
        private readonly IFileSystem _fileSystem;
        private readonly ICloudFilterApi _cloudFilterApi;
        private readonly IKernel32 _kernel32;

        #endregion
    }
}
