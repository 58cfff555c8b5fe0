using Autodesk.Common.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace FileSystemMonitor.Core.EaseFilter
{
    /// <summary>
    /// Manage a collection of file paths that have been marked by the Autodesk Desktop Connector
    /// dll as files that need to be downloaded prior to opening.  This manager also has the 
    /// capability of creating empty file stubs that are watched and served when a process opens
    /// the files before they are downloaded.
    /// </summary>
    internal class PrepareFilesForOpenMgr : IDisposable
    {
        private Timer? _preparedFileStubCleanupTimer = null;
        private const int _preparedFileStubCleanupTimerInterval = 5;  // 5 Seconds.
        /// <summary>
        /// 86400 s = 24 h, measured from PreparedDateUTC.
        /// </summary>
        private const int _preparedFileStubLifetime = 86400;  // 24hrs in seconds.

        // Use UTC 1/1/1800 as our stub date to mark our stub files.
        public static readonly DateTime PreparedFileStubLastMod = new DateTime(1800, 1, 1, 1, 1, 1);

        /// <summary>
        /// As we prepare file stubs we are managing a collection of file stub paths to last modified dates
        /// and the time the file stub was placed.  If the driver encounters a miss it will tell us.  This
        /// will provide us a means to detect when we need to re-create a stub for a file being opened that
        /// is a miss and we should re-create the stub file.
        /// </summary>
        private readonly ConcurrentDictionary<string, PreparedFileForOpenInfo> _preparedFileStub_to_Info = 
            new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// One-shot timer, re-armed at the end of each callback so that cleanup runs never overlap.
        /// </summary>
        public PrepareFilesForOpenMgr()
        {
            _preparedFileStubCleanupTimer = new Timer(PreparedFileStubCleanupCallback, null, Timeout.Infinite, Timeout.Infinite);
            _preparedFileStubCleanupTimer.Change(_preparedFileStubCleanupTimerInterval * 1000, Timeout.Infinite);
        }

        public void Dispose()
        {
            if (_preparedFileStubCleanupTimer != null)
            {
                _preparedFileStubCleanupTimer.Change(Timeout.Infinite, Timeout.Infinite);
                _preparedFileStubCleanupTimer.Dispose();
                _preparedFileStubCleanupTimer = null;
            }
        }
        
        /// <summary>
        /// Store the passed files for eventual open and create empty file stubs for those files
        /// that don't exist.
        /// </summary>
        /// <param name="prepareFiles"></param>
        public void PrepareFilesForOpen(IList<string> prepareFiles)
        {
            // Are there any files to prepare?
            if (prepareFiles == null || prepareFiles.Count < 1)
                return;

            lock (_preparedFileStubOperationLock)
            {
                DateTime now = DateTime.UtcNow;
                foreach (string prepareFileName in prepareFiles)
                {
                    Logging.Logger?.Log(
                        LogType.Information,
                        "Add prepared file: {FileName}", prepareFileName);

                    PreparedFileForOpenInfo wsFileStub = new PreparedFileForOpenInfo(now, null);
                    // For a key already present, the stored entry is kept, so preparing a file
                    // again does not reset PreparedDateUTC. Its 24-hour lifetime still runs from
                    // the first preparation, and wsFileStub then refers to the stored entry.
                    wsFileStub = _preparedFileStub_to_Info.AddOrUpdate(
                        prepareFileName,
                        wsFileStub,
                        (key, existingVal) =>
                        {
                            wsFileStub.LastModDateUTC = existingVal.LastModDateUTC;
                            return existingVal;
                        });

                    // Runs for every file, including ones already tracked, so a stub removed in
                    // the meantime is recreated.
                    CreatePreparedFileStub(prepareFileName, wsFileStub);
                }
            }
        }

        /// <summary>
        /// Create an empty stub for the passed file name.  If the file already exist,
        /// the file will not be altered.  If the file does not exist an empty stub will
        /// be created with a specific date time so we know to put the file in a correct
        /// state when the file is opened.
        /// </summary>
        /// <param name="fileName"></param>
        private void CreatePreparedFileStub(string fileName, PreparedFileForOpenInfo workspaceFileStubInfo)
        {
            try
            {
                bool isExistingFile = false;

                // If the file doesn't exist, or we have a hidden file that may have the
                // PreparedFileStubLastMod date for last modified date, create an
                // empty stub file so we can process the process opening the file.
                if (!File.Exists(fileName) ||
                    ((isExistingFile = (File.GetAttributes(fileName) & FileAttributes.Hidden) == FileAttributes.Hidden)))
                {
                    var logEvent = new Dictionary<string, object?>(StringComparer.Ordinal)
                    {
                        { "ProcId", Convert.ToInt32(0) }
                    };

                    // Is it an existing file with our Hidden attribute?
                    if (isExistingFile)
                    {
                        // A hidden file is reused only if it carries the marker time; any other
                        // hidden file is left alone.
                        if (File.GetLastWriteTimeUtc(fileName).Equals(PreparedFileStubLastMod))
                        {
                            Logging.Logger?.Log(
                                LogType.Information,
                                logEvent.Select(p => new KeyValuePair<string, string>(p.Key, p.Value?.ToString() ?? "")),
                                "Reuse Existing File Stub: {FileName}",
                                fileName);

                            // Setting the marker time makes a reused stub eligible for deletion at
                            // cleanup.
                            _preparedFileStub_to_Info.AddOrUpdate(
                                fileName,
                                workspaceFileStubInfo,
                                (key, existingVal) =>
                                {
                                    existingVal.LastModDateUTC = PreparedFileStubLastMod;
                                    return existingVal;
                                });
                        }
                    }
                    else
                    {
                        Logging.Logger?.Log(
                            LogType.Information,
                            logEvent.Select(p => new KeyValuePair<string, string>(p.Key, p.Value?.ToString() ?? "")),
                            "Creating File Stub: {FileName}",
                            fileName);

                        // The writer is closed before the time and Hidden attribute are set, so
                        // the marker time is the last write time recorded.
                        using (StreamWriter stubFile = File.CreateText(fileName))
                        {
                            stubFile.WriteLine("Workspace prepared file stub.");
                        }

                        // The entry is marked before the file time is set. If setting the time
                        // fails, the file keeps a current time that no longer matches the marker,
                        // so cleanup leaves the file in place.
                        workspaceFileStubInfo.LastModDateUTC = PreparedFileStubLastMod;
                        _preparedFileStub_to_Info.AddOrUpdate(
                            fileName,
                            workspaceFileStubInfo,
                            (key, existingVal) =>
                            {
                                return workspaceFileStubInfo;
                            });

                        // The marker time combined with Hidden is how a later call recognises a
                        // stub it created.
                        File.SetLastWriteTimeUtc(fileName, PreparedFileStubLastMod);
                        File.SetAttributes(fileName, File.GetAttributes(fileName) | FileAttributes.Hidden);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed. The dictionary entry stays and expires
                // through the cleanup timer.
                Logging.Logger?.Log(
                    LogType.Error,
                    null,
                    null,
                    e,
                    "Create Prepared File Stub error: {FileName}",
                    fileName);
            }
        }

        /// <summary>
        /// Remove the file stub - see <see cref="CleanupPreparedFileStubs(List{string})"/> for more details.
        /// </summary>
        /// <param name="fileName"></param>
        public bool CleanupPreparedFileStub(string fileName)
        {
            var result = CleanupPreparedFileStubs(new List<string>(new string[] { fileName }));
            // True only if the name was tracked, either under its own name or in its cdxstar form.
            return (result.Any() && result[0]);
        }

        /// <summary>
        /// Remove the file stubs.  If any file wasn't cached it's ignored but the result will return
        /// back the same number of positions as the passed in. If the stub was removed but the file
        /// stub was not, the file stub file will be deleted.
        /// </summary>
        /// <param name="fileNames"></param>
        public List<bool> CleanupPreparedFileStubs(List<string> fileNames)
        {
            // The result holds one value per input name, in order. It is empty for null or empty
            // input.
            List<bool> result = new List<bool>();
            if (fileNames == null || !fileNames.Any())
                return result;

            // Fast path that skips the lock when nothing is tracked.
            if (!_preparedFileStub_to_Info.Any())
            {
                result = Enumerable.Repeat(false, fileNames.Count()).ToList();
                return result;
            }

            lock (_preparedFileStubOperationLock)
            {
                foreach (string fileName in fileNames)
                {
                    string fileToProcess = fileName;
                    PreparedFileForOpenInfo? val;
                    bool removeSuccess = _preparedFileStub_to_Info.TryRemove(
                        fileToProcess,
                        out val);
                    if (!removeSuccess)
                    {
                        // Retry with the file stored under the cdxstar extension.
                        fileToProcess = Path.ChangeExtension(fileName, "cdxstar");
                        // Path.ChangeExtension replaces the last extension, e.g. "a.dwg" becomes
                        // "a.cdxstar", and any deletion then targets that path.
                        removeSuccess = _preparedFileStub_to_Info.TryRemove(
                            fileToProcess,
                            out val);
                    }

                    // True means the name was tracked, not that a file was deleted.
                    result.Add(removeSuccess);
                    bool stubFileDeleted = false;
                    if (removeSuccess)
                    {
                        // If the value wasn't updated that means we just created the stub
                        // file and it doesn't need cleanup.
                        if (val.LastModDateUTC is not null)
                        {
                            try
                            {
                                // If the stub file hasn't been modified since the stub operation
                                // we can delete it, other wise, it's been changed and we need to
                                // leave it alone.
                                DateTime fileLastUpdated = File.GetLastWriteTimeUtc(fileToProcess);
                                // The file is deleted only if it still has the write time recorded
                                // when the stub was placed. A downloaded or edited file has a
                                // different time and is kept. The dictionary entry is removed
                                // either way.
                                if (fileLastUpdated.Equals(val.LastModDateUTC.Value))
                                    stubFileDeleted = true;

                                if (stubFileDeleted)
                                    File.Delete(fileToProcess);

                                var logEvent = new Dictionary<string, object?>(StringComparer.Ordinal)
                                {
                                    { "Deleted", stubFileDeleted }
                                };

                                Logging.Logger?.Log(
                                    LogType.Information,
                                    logEvent?.Select(p => new KeyValuePair<string, string>(p.Key, p.Value?.ToString() ?? "")),
                                    "Removing File Stub: {FileName}",
                                    fileToProcess);
                            }
                            catch (Exception e)
                            {
                                Logging.Logger?.Log(
                                    LogType.Error,
                                    null,
                                    null,
                                    e,
                                    "CleanupPreparedFileStubs error: {FileName}",
                                    fileToProcess);
                            }
                        }
                    }

                    if (removeSuccess)
                    {
                        Trace.WriteLine($"_prepareFilesForOpen_to_LastModDate.TryRemove SUCCESS. File={fileName} DelStub={stubFileDeleted} Count={_preparedFileStub_to_Info.Count}");
                    }
                }
            }

            return result;
        }

        private sealed class PreparedFileForOpenInfo
        {
            public PreparedFileForOpenInfo(DateTime preparedDateUTC, DateTime? lastModDateUTC)
            {
                PreparedDateUTC = preparedDateUTC;
                LastModDateUTC = lastModDateUTC;
            }

            /// <summary>
            /// Date/Time in UTC this file was placed in the Dictionary.
            /// </summary>
            public DateTime PreparedDateUTC { get; private set; }

            /// <summary>
            /// The last modification date for our stub we created for this file.
            /// Used with CleanupPreparedFileStub(fileName) when we expect all file stub
            /// creations to match a subsequent removal.
            /// </summary>
            public DateTime? LastModDateUTC { get; internal set; }
        }

        /// <summary>
        /// This lock is static, so all manager instances serialize on it. Monitor locks are
        /// re-entrant, which lets the cleanup callback call CleanupPreparedFileStubs while already
        /// holding it.
        /// </summary>
        private static readonly object _preparedFileStubOperationLock = new object();

        /// <summary>
        /// Callback the timer function when we are notified that it's time to clean the
        /// _prepareFilesForOpen collection of files so they don't live forever.
        /// </summary>
        /// <param name="state"></param>
        private void PreparedFileStubCleanupCallback(object? state)
        {
            // Dispose nulls the field, so a callback that is already pending exits here.
            if (_preparedFileStubCleanupTimer == null)
                return;

            try
            {
                if (_preparedFileStub_to_Info.Any())
                {
                    lock (_preparedFileStubOperationLock)
                    {
                        List<string> removePrepareFileForOpen = new List<string>();
                        DateTime now = DateTime.UtcNow;
                        foreach (var info in _preparedFileStub_to_Info)
                        {
                            // Expired keys are gathered first and removed afterwards by
                            // CleanupPreparedFileStubs, which takes the same lock re-entrantly.
                            if ((now - info.Value.PreparedDateUTC).TotalSeconds > _preparedFileStubLifetime)
                            {
                                // Mark the element for removal. Removal is being performed after iteration since
                                // only one thread is alowwed to update the collection.
                                removePrepareFileForOpen.Add(info.Key);
                            }
                        }

                        // Going to cleanup the preparted file stubs now because the user may lose access to them soon.
                        CleanupPreparedFileStubs(removePrepareFileForOpen);
                    }
                }
            }
            finally
            {
                // The timer is not re-armed once Dispose has cleared the field or disposed it.
                var timer = _preparedFileStubCleanupTimer;
                try
                {
                    timer?.Change(_preparedFileStubCleanupTimerInterval * 1000, Timeout.Infinite);
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }
    }
}
