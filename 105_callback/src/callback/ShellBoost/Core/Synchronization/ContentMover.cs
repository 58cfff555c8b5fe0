/*
 * Moves file content between synchronization endpoints. For each content change in a job it either
 * downloads the source into a local temporary file under RootPath and then uploads that file to
 * the destination, or uploads straight from the source's own path when the source endpoint offers
 * direct content access. GetJobState drives the process: it reads each change's persisted status,
 * starts at most one background download or upload, saves the new status through the state
 * provider, and returns ContentMoving until every change is settled. Each background task calls
 * DoRunJobs when it finishes, so the job is examined again. Two in-memory sets of change ids track
 * transfers running in this instance, alongside the persisted download records. LoggedStream wraps
 * the file streams so every read, write and seek is logged.
 */
using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace callback.ShellBoost.Core.Synchronization
{
    public class ContentMover : IDisposable
    {
        /// <summary>
        /// Fallback marker used when the options give none. It becomes the first dot-separated
        /// segment of every temporary name built here, which lets IsTemporaryFile recognize those
        /// names by substring.
        /// </summary>
        public const string DefaultTemporaryEntryMarker = "sbcmtemp";

        /// <summary>
        /// One cancellation source for the whole mover. Its token goes into every get-entry,
        /// set-content and get-content options object, so cancelling it reaches every transfer this
        /// instance started. It is never recreated, so the token stays cancelled for all later
        /// calls.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;

        private bool _disposedValue = false;

        /// <summary>
        /// Change ids whose download this instance started, used as a concurrent set (the bool
        /// value is not read). GetJobState adds the id before starting the download task, and
        /// DownloadSource removes it in its finally block. IsDownloading needs both this entry and
        /// a persisted record.
        /// </summary>
        private readonly ConcurrentDictionary<long, bool> _downloadings = new ConcurrentDictionary<long, bool>();
        /// <summary>
        /// Change ids with an upload running in this instance. Only UploadDestination adds and
        /// removes them. The Uploading case in GetJobState checks this set, so a persisted
        /// Uploading status with no live task here (for example, after the previous upload threw)
        /// restarts the upload.
        /// </summary>
        private readonly ConcurrentDictionary<long, bool> _uploadings = new ConcurrentDictionary<long, bool>();

        /// <summary>
        /// Throws on a null synchronizer. It then resolves RootPath and the temporary marker from
        /// the synchronizer's options, falling back to defaults when either is null or empty.
        /// </summary>
        public ContentMover(MultiPointSynchronizer synchronizer)
        {
            if (synchronizer is null)
                throw new ArgumentNullException(nameof(synchronizer));

            Synchronizer = synchronizer;

            RootPath = synchronizer.Options.ContentDownloaderPath;
            if (string.IsNullOrEmpty(RootPath))
            {
                // The default folder is LocalApplicationData, then the namespace of the runtime
                // type, then "$Sources". Because GetType() is used, a subclass declared in another
                // namespace gets a different folder.
                RootPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    GetType().Namespace,
                    "$Sources"
                    );
            }
            else
            {
                // Made absolute here, so the paths later built with Path.Combine do not depend on
                // the current directory at the time of each call.
                RootPath = Path.GetFullPath(RootPath);
            }

            TemporaryEntryMarker = synchronizer.Options.TemporaryEntryExtension;
            if (string.IsNullOrEmpty(TemporaryEntryMarker))
            {
                TemporaryEntryMarker = DefaultTemporaryEntryMarker;
            }

            _cancellationTokenSource = new CancellationTokenSource();
        }

        public string RootPath { get; }
        public string TemporaryEntryMarker { get; }
        public MultiPointSynchronizer Synchronizer { get; }

        /// <summary>
        /// Queries the state provider on every access and copies the result to an array. It returns
        /// every persisted record with Downloading status and is not filtered by _downloadings,
        /// unlike IsDownloading.
        /// </summary>
        public virtual IReadOnlyList<StateSyncDownload> Downloading
        {
            get => Synchronizer.StateProvider.EnumerateDownloads(downloadStatus: DownloadStatus.Downloading).ToArray();
        }

        /// <summary>
        /// Only cancels; the source is not disposed, and the same already-cancelled token is handed
        /// to any transfer started afterwards.
        /// </summary>
        public virtual void CancelOperations()
        {
            _cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Returns true only when a persisted Downloading record exists for the id and this
        /// instance also holds the id in _downloadings. Example: a record left as Downloading after
        /// a failed transfer, whose id the finally block has cleared, yields false, so GetJobState
        /// moves on to IsDownloaded and may start a new download. A zero id is rejected.
        /// </summary>
        public virtual bool IsDownloading(long changeId)
        {
            if (changeId == 0)
                throw new ArgumentException(null, nameof(changeId));

            bool isTaskRunning =
                Synchronizer.StateProvider.EnumerateDownloads(changeId, DownloadStatus.Downloading).Any();

            if (!isTaskRunning)
                return false;

            bool isThisProcess = _downloadings.ContainsKey(changeId);

            return isThisProcess;
        }

        /// <summary>
        /// True when any persisted download record for this change id has Downloaded status.
        /// Records are keyed by change id, not by job.
        /// </summary>
        public virtual bool IsDownloaded(long changeId)
        {
            if (changeId == 0)
                throw new ArgumentException(null, nameof(changeId));

            return Synchronizer.StateProvider.EnumerateDownloads(changeId, DownloadStatus.Downloaded).Any();
        }

        /// <summary>
        /// Walks the job's content changes in order and returns at the first one that still needs
        /// work, after starting at most one background task. Done comes back only when every change
        /// is Uploaded, skipped, or finished without needing an upload. An empty change list is
        /// Done at once. Statuses move New, Downloading, Downloaded, Uploading, Uploaded, or
        /// straight from New to Uploading when the source has direct content access.
        /// </summary>
        protected internal virtual SyncJobMovingState GetJobState(SyncJob job)
        {
            if (job is null)
                throw new ArgumentNullException(nameof(job));

            if (job.ContentChanges.Count == 0)
                return SyncJobMovingState.Done;

            foreach (var jobChange in job.ContentChanges)
            {
                switch (jobChange.State.Status)
                {
                    case SyncJobChangeStatus.New:
                    case SyncJobChangeStatus.Downloading:
                        // A change with no source endpoint is logged and skipped by the break. The
                        // loop goes on to the next change, so this change does not hold the job
                        // back and the job can still end as Done.
                        if (jobChange.SourceSynchronizer is null)
                        {
                            Log(TraceLevel.Warning, jobChange.SourceSynchronizer, $"Cannot find source EndPoint for change {jobChange.Trace()}.");
                            break;
                        }

                        // For a New change whose destination waits for parents, the parent path is
                        // looked up in the destination's state. If the parent is absent, the
                        // synchronizer is asked to ensure a job that creates it, and
                        // WaitingForParents is returned whether or not that succeeds, so no
                        // content moves yet. A change with no parent segment skips this check.
                        if (jobChange.State.Status == SyncJobChangeStatus.New &&
                            jobChange.DestinationSynchronizer.UploadsWaitForParents)
                        {
                            var parent = jobChange.Change.FilePathSegments.Parent;
                            if (parent != null)
                            {
                                var parentEntry = Synchronizer.StateProvider.GetEntryByFilePath(jobChange.DestinationSynchronizer, parent.ToString());
                                if (parentEntry is null)
                                {
                                    if (Synchronizer.EnsureParentCreationJob(jobChange, out var parentJob))
                                    {
                                        Log(TraceLevel.Verbose, jobChange.SourceSynchronizer, $"Waiting for parent '{parent}' for change {jobChange.Trace()}.");
                                    }
                                    else
                                    {
                                        Log(TraceLevel.Verbose, jobChange.SourceSynchronizer, $"Waiting for parent '{parent}' for change {jobChange.Trace()} failed to ensure or create a job.");
                                    }
                                    return SyncJobMovingState.WaitingForParents;
                                }
                            }
                        }

                        // With direct content access there is no local download; the content path
                        // comes from the source endpoint (see GetSourceDownloadLocalPath), so the
                        // change goes straight from New to Uploading.
                        if (jobChange.State.Status == SyncJobChangeStatus.New &&
                            jobChange.SourceSynchronizer.DirectContentAccess != null)
                        {
                            // When the destination needs no upload, the change keeps its New
                            // status and the loop continues. Every later pass takes this same
                            // break.
                            if (!jobChange.DestinationSynchronizer.NeedsUpload)
                                break;

                            // Sets the status and persists it at once. The same local function is
                            // repeated in each branch that changes status.
                            void setStatus(SyncJobChangeStatus status)
                            {
                                jobChange.State.Status = status;
                                Synchronizer.StateProvider.SaveJobChange(jobChange.State);
                            };

                            // Saved before the task starts, so the next GetJobState pass reaches
                            // the Uploading case instead of starting over from New.
                            setStatus(SyncJobChangeStatus.Uploading);

                            // Fire-and-forget. On success the status becomes Uploaded and
                            // DoRunJobs triggers another pass, which sees the new status. On
                            // failure the continuation logs the aggregate exception and rethrows
                            // it when no debugger is attached. The status then stays Uploading,
                            // and UploadDestination's finally has cleared the id, so a later pass
                            // restarts the upload.
                            Task.Run(async () =>
                            {
                                await UploadDestination(jobChange).ConfigureAwait(false);
                                setStatus(SyncJobChangeStatus.Uploaded);
                                Synchronizer.DoRunJobs();
                            }).ContinueWith(t =>
                            {
                                if (t.Exception != null)
                                {
                                    Log(TraceLevel.Warning, jobChange.DestinationSynchronizer, $"Change {jobChange.Trace()} download reported error: {t.Exception}");
                                    if (!Debugger.IsAttached)
                                        throw t.Exception;
                                }
                            }, TaskContinuationOptions.OnlyOnFaulted);
                            return SyncJobMovingState.ContentMoving;
                        }

                        // Fresh context for the state transaction; a null context is treated as an
                        // error.
                        var context = Synchronizer.NewContext(this, null, null);
                        if (context is null)
                            throw new InvalidOperationException();

                        // The check for an existing download, the saved download record and the
                        // start of the task all happen inside one state transaction. The lambda
                        // returns Done only when the download already exists and the destination
                        // needs no upload; otherwise it returns ContentMoving.
                        var result = Synchronizer.RunInStateTransaction(context, () =>
                        {
                            // A download already runs in this instance, so the only work is to
                            // align the persisted job status with it and wait.
                            if (IsDownloading(jobChange.State.ChangeId))
                            {
                                if (jobChange.State.Status != SyncJobChangeStatus.Downloading)
                                {
                                    jobChange.State.Status = SyncJobChangeStatus.Downloading;
                                    Synchronizer.StateProvider.SaveJobChange(jobChange.State);
                                }
                                Log(TraceLevel.Verbose, jobChange.SourceSynchronizer, $"Change {jobChange.Trace()} is already downloading.");
                            }
                            else if (IsDownloaded(jobChange.State.ChangeId))
                            {
                                // A completed download for this change id exists, possibly fetched
                                // for another job with the same change. Its local file is reused,
                                // so no second download happens.
                                jobChange.State.Status = SyncJobChangeStatus.Downloaded;
                                Synchronizer.StateProvider.SaveJobChange(jobChange.State);
                                Log(TraceLevel.Verbose, jobChange.SourceSynchronizer, $"Change {jobChange.Trace()} is downloaded.");
                                // Nothing to upload, so Done makes the outer switch break and the
                                // loop move on to the next change.
                                if (!jobChange.DestinationSynchronizer.NeedsUpload)
                                    return SyncJobMovingState.Done;

                                void setStatus(SyncJobChangeStatus status)
                                {
                                    jobChange.State.Status = status;
                                    Synchronizer.StateProvider.SaveJobChange(jobChange.State);
                                };

                                setStatus(SyncJobChangeStatus.Uploading);

                                // Uploads the already-downloaded local file, with the same
                                // completion and fault handling as the direct-access branch.
                                Task.Run(async () =>
                                {
                                    await UploadDestination(jobChange).ConfigureAwait(false);
                                    setStatus(SyncJobChangeStatus.Uploaded);
                                    Synchronizer.DoRunJobs();
                                }).ContinueWith(t =>
                                {
                                    if (t.Exception != null)
                                    {
                                        Log(TraceLevel.Warning, jobChange.DestinationSynchronizer, $"Change {jobChange.Trace()} download reported error: {t.Exception}");
                                        if (!Debugger.IsAttached)
                                            throw t.Exception;
                                    }
                                }, TaskContinuationOptions.OnlyOnFaulted);
                            }
                            else
                            {
                                Log(TraceLevel.Verbose, jobChange.SourceSynchronizer, $"Change {jobChange.Trace()} is not yet downloading.");

                                // Registered before the record is saved and the task starts, so
                                // IsDownloading, called inside a later transaction, sees this
                                // download as running here.
                                _downloadings[jobChange.State.ChangeId] = true;

                                void setStatus(SyncJobChangeStatus status)
                                {
                                    jobChange.State.Status = status;
                                    Synchronizer.StateProvider.SaveJobChange(jobChange.State);
                                };

                                setStatus(SyncJobChangeStatus.Downloading);

                                // The persisted record stores the local target path. After the
                                // transfer it is set to Downloaded and saved again. If the
                                // transfer throws, the record stays Downloading while
                                // DownloadSource's finally clears _downloadings, so the next pass
                                // finds neither a running nor a finished download and starts a
                                // fresh one with a new record.
                                var download = new StateSyncDownload()
                                {
                                    ChangeId = jobChange.State.ChangeId,
                                    Status = DownloadStatus.Downloading,
                                    FilePath = GetSourceDownloadLocalPath(context, jobChange.Change)
                                };
                                Synchronizer.StateProvider.SaveDownload(download);

                                Task.Run(async () =>
                                {
                                    await DownloadSource(jobChange).ConfigureAwait(false);
                                    download.Status = DownloadStatus.Downloaded;
                                    Synchronizer.StateProvider.SaveDownload(download);
                                    setStatus(SyncJobChangeStatus.Downloaded);
                                    Synchronizer.DoRunJobs();
                                }).ContinueWith(t =>
                                {
                                    if (t.Exception != null)
                                    {
                                        Log(TraceLevel.Warning, jobChange.SourceSynchronizer, $"Change {jobChange.Trace()} download reported error: {t.Exception}");
                                        if (!Debugger.IsAttached)
                                            throw t.Exception;
                                    }
                                }, TaskContinuationOptions.OnlyOnFaulted);
                            }

                            // A running, newly started or upload-pending change all report
                            // ContentMoving, so the job is not treated as finished.
                            return SyncJobMovingState.ContentMoving;
                        });

                        // Only Done from the transaction lets the loop go on; any other result
                        // makes the job wait for the background task.
                        if (result == SyncJobMovingState.Done)
                        {
                            break;
                        }

                        return SyncJobMovingState.ContentMoving;


                    // A persisted Uploading status with no upload registered in _uploadings is
                    // started again. When the destination needs no upload, the change counts as
                    // settled.
                    case SyncJobChangeStatus.Uploading:
                        if (jobChange.DestinationSynchronizer.NeedsUpload)
                        {
                            if (!_uploadings.ContainsKey(jobChange.State.ChangeId))
                            {
                                void setStatus(SyncJobChangeStatus status)
                                {
                                    jobChange.State.Status = status;
                                    Synchronizer.StateProvider.SaveJobChange(jobChange.State);
                                };

                                // Re-saves the same status. The restarted task then ends in
                                // Uploaded or leaves Uploading in place on failure, as in the
                                // other branches.
                                setStatus(SyncJobChangeStatus.Uploading);

                                Task.Run(async () =>
                                {
                                    await UploadDestination(jobChange).ConfigureAwait(false);
                                    setStatus(SyncJobChangeStatus.Uploaded);
                                    Synchronizer.DoRunJobs();
                                }).ContinueWith(t =>
                                {
                                    if (t.Exception != null)
                                    {
                                        Log(TraceLevel.Warning, jobChange.DestinationSynchronizer, $"Change {jobChange.Trace()} download reported error: {t.Exception}");
                                        if (!Debugger.IsAttached)
                                            throw t.Exception;
                                    }
                                }, TaskContinuationOptions.OnlyOnFaulted);
                            }
                            return SyncJobMovingState.ContentMoving;
                        }
                        break;

                    // A finished download moves on to upload. When the destination needs no
                    // upload, Downloaded counts as settled and the loop continues.
                    case SyncJobChangeStatus.Downloaded:
                        if (jobChange.DestinationSynchronizer.NeedsUpload)
                        {
                            void setStatus(SyncJobChangeStatus status)
                            {
                                jobChange.State.Status = status;
                                Synchronizer.StateProvider.SaveJobChange(jobChange.State);
                            };

                            setStatus(SyncJobChangeStatus.Uploading);

                            Task.Run(async () =>
                            {
                                await UploadDestination(jobChange).ConfigureAwait(false);
                                setStatus(SyncJobChangeStatus.Uploaded);
                                Synchronizer.DoRunJobs();
                            }).ContinueWith(t =>
                            {
                                if (t.Exception != null)
                                {
                                    Log(TraceLevel.Warning, jobChange.DestinationSynchronizer, $"Change {jobChange.Trace()} download reported error: {t.Exception}");
                                    if (!Debugger.IsAttached)
                                        throw t.Exception;
                                }
                            }, TaskContinuationOptions.OnlyOnFaulted);
                            return SyncJobMovingState.ContentMoving;
                        }
                        break;

                    // Terminal status; nothing left to do for this change.
                    case SyncJobChangeStatus.Uploaded:
                        break;

                    // Any status value not handled above raises NotSupportedException and stops
                    // the whole pass.
                    default:
                        throw new NotSupportedException();
                }
            }

            // Reached only after every change was settled or skipped without returning.
            return SyncJobMovingState.Done;
        }

        /// <summary>
        /// Overridable factory for the entry object handed to the destination's GetOrCreateEntry.
        /// The base version fills only FileName with the temporary upload name and leaves Id null
        /// for the endpoint to set.
        /// </summary>
        protected virtual StateSyncEntry CreateDestinationEntry(SyncContext context, SyncJobChange jobChange, bool canCreate)
        {
            if (context is null)
                throw new ArgumentNullException(nameof(context));

            if (jobChange is null)
                throw new ArgumentNullException(nameof(jobChange));

            var entry = new StateSyncEntry()
            {
                FileName = GetDestinationUploadFileName(context, jobChange)
            };

            return entry;
        }

        /// <summary>
        /// Asks the destination endpoint to find or create the temporary entry for an upload,
        /// preferring the synchronous write interface when both exist. It returns null as its
        /// failure signal, either when the context has recorded errors or when the endpoint left Id
        /// unset. UploadDestination treats null as "no destination".
        /// </summary>
        protected internal virtual async Task<StateSyncEntry> GetDestinationEntryAsync(SyncContext context, SyncJobChange jobChange, bool canCreate)
        {
            if (context is null)
                throw new ArgumentNullException(nameof(context));

            if (jobChange is null)
                throw new ArgumentNullException(nameof(jobChange));

            if (jobChange.DestinationSynchronizer.FileSystemWrite == null &&
                jobChange.DestinationSynchronizer.FileSystemWriteAsync == null)
                throw new SynchronizationException("SYN0016: JobChange " + jobChange.Trace() + " destination endpoint " + jobChange.DestinationSynchronizer?.ToString() + " is not writable.");

            var entry = CreateDestinationEntry(context, jobChange, canCreate);
            if (entry is null)
                throw new InvalidOperationException();

            var options = new SyncGetEntryOptions()
            {
                CanCreate = canCreate,
                IsTemporary = true,
                JobChange = jobChange,
                CancellationToken = _cancellationTokenSource.Token
            };

            // The synchronous call is wrapped in a lambda for SafeCall. The asynchronous call is
            // started right away, and its task is awaited through SafeCallAsync.
            if (jobChange.DestinationSynchronizer.FileSystemWrite != null)
            {
                MultiPointSynchronizer.SafeCall(context, () =>
                {
                    Log(TraceLevel.Verbose, jobChange.DestinationSynchronizer, $"Calling {jobChange.DestinationSynchronizer.FileSystemWrite.GetType().FullName}.GetOrCreateEntry creatable:{canCreate} temp entry:{entry.Trace()}");
                    jobChange.DestinationSynchronizer.FileSystemWrite.GetOrCreateEntry(context, entry, options);
                });
            }
            else
            {
                Log(TraceLevel.Verbose, jobChange.DestinationSynchronizer, $"Calling {jobChange.DestinationSynchronizer.FileSystemWriteAsync.GetType().FullName}.GetOrCreateEntryAsync creatable:{options.CanCreate} temp entry:{entry.Trace()}");
                await MultiPointSynchronizer.SafeCallAsync(context, jobChange.DestinationSynchronizer.FileSystemWriteAsync.GetOrCreateEntryAsync(context, entry, options)).ConfigureAwait(false);
            }

            // SafeCall records failures in the context rather than throwing, so errors are checked
            // here and turned into a null result.
            if (context.HasErrors)
                return null;

            // A null Id after a create request means the endpoint broke its contract, so it is
            // logged as an error. When creation was not allowed, a null Id just means not found
            // and is returned silently.
            if (entry.Id is null)
            {
                if (canCreate)
                {
                    if (jobChange.DestinationSynchronizer.FileSystemWrite != null)
                    {
                        Log(TraceLevel.Error, jobChange.DestinationSynchronizer, $"ISyncFileSystem implementation for GetOrCreateEntry method is invalid as it doesn't report error and doesn't set SyncEntry's Id.");
                    }
                    else
                    {
                        Log(TraceLevel.Error, jobChange.DestinationSynchronizer, $"ISyncFileSystem implementation for GetOrCreateEntryAsync method is invalid as it doesn't report error and doesn't set SyncEntry's Id.");
                    }
                }
                return null;
            }

            return entry;
        }

        /// <summary>
        /// Case-insensitive substring match anywhere in the name, not only at the start; null gives
        /// false. Example with the default marker: "SBCMTEMP.42.ep1.a.txt" matches, and so does
        /// "mysbcmtempnotes.txt".
        /// </summary>
        public virtual bool IsTemporaryFile(string fileName)
        {
            if (fileName is null)
                return false;

            return fileName.IndexOf(TemporaryEntryMarker, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Deletes the local downloaded copy of a change's content. It does nothing for sources
        /// with direct content access, because their path comes from the endpoint itself rather
        /// than from RootPath. An unknown source endpoint is logged, and the method returns without
        /// deleting.
        /// </summary>
        protected internal virtual void ClearTemporaryFiles(SyncContext context, StateSyncChange change)
        {
            if (context is null)
                throw new ArgumentNullException(nameof(context));

            if (change is null)
                throw new ArgumentNullException(nameof(change));

            var sourceEndPoint = Synchronizer.GetEndPoint(change.EventEndPointIdentifier);
            if (sourceEndPoint is null)
            {
                Log(TraceLevel.Warning, change.EventEndPointIdentifier, $"Cannot find source EndPoint for change {change.Trace()}.");
                return;
            }

            if (sourceEndPoint.DirectContentAccess != null)
                return;

            var path = GetSourceDownloadLocalPath(context, change);
            if (path != null)
            {
                Log(TraceLevel.Verbose, change.EventEndPointIdentifier, $"Deleting change {change.Trace()} temp file '{path}'.");
                IOUtilities.FileDelete(path, somehow: true, mustNotExist: false);
            }
        }

        /// <summary>
        /// Gives the single local path that GetJobState records, DownloadSource writes,
        /// UploadDestination reads and ClearTemporaryFiles deletes, so all four work on the same
        /// file. A direct-access endpoint supplies its own path through SafeCall. Otherwise the
        /// path is RootPath joined with the temporary download name. It returns null when the
        /// source endpoint is unknown.
        /// </summary>
        public virtual string GetSourceDownloadLocalPath(SyncContext context, StateSyncChange change)
        {
            if (context is null)
                throw new ArgumentNullException(nameof(context));

            if (change is null)
                throw new ArgumentNullException(nameof(change));

            var sourceEndPoint = Synchronizer.GetEndPoint(change.EventEndPointIdentifier);
            if (sourceEndPoint is null)
            {
                Log(TraceLevel.Warning, change.EventEndPointIdentifier, $"Cannot find source EndPoint for change {change.Trace()}.");
                return null;
            }

            if (sourceEndPoint.DirectContentAccess != null)
                return MultiPointSynchronizer.SafeCall(context, () =>
                {
                    Log(TraceLevel.Verbose, change.EventEndPointIdentifier, $"Calling {sourceEndPoint.DirectContentAccess.GetType().FullName}.GetSourceDownloadLocalPath change:{change.Trace()}");
                    return sourceEndPoint.DirectContentAccess.GetSourceDownloadLocalPath(context, change);
                });

            var name = GetSourceDownloadFileName(context, change);

            return Path.Combine(RootPath, name);
        }
        /// <summary>
        /// Builds "marker.changeId.endpoint.filename". Example: with marker sbcmtemp, change Id 42,
        /// an identifier ep1 that passes through PathToValidFileName unchanged, and FilePath
        /// docs/a.txt, the result is "sbcmtemp.42.ep1.a.txt". The change id and endpoint keep
        /// same-named files from different changes apart.
        /// </summary>
        protected virtual string GetSourceDownloadFileName(SyncContext context, StateSyncChange change)
        {
            if (context is null)
                throw new ArgumentNullException(nameof(context));

            if (change is null)
                throw new ArgumentNullException(nameof(change));

            return string.Format("{0}.{1}.{2}.{3}",
                TemporaryEntryMarker,
                change.Id,
                IOUtilities.PathToValidFileName(change.EventEndPointIdentifier),
                Path.GetFileName(change.FilePath)
                );
        }
        /// <summary>
        /// Builds "marker.changeId.jobId.endpoint.filename", with the job id formatted with "N".
        /// The job id keeps uploads of one change by different jobs on distinct temporary names.
        /// The destination's FileSystemDestination, when present, may replace the name; a null
        /// return keeps the default.
        /// </summary>
        protected virtual string GetDestinationUploadFileName(SyncContext context, SyncJobChange jobChange)
        {
            if (context is null)
                throw new ArgumentNullException(nameof(context));

            if (jobChange is null)
                throw new ArgumentNullException(nameof(jobChange));

            var result = string.Format("{0}.{1}.{2}.{3}.{4}",
                TemporaryEntryMarker,
                jobChange.Change.Id,
                jobChange.Job.Id.ToString("N"),
                IOUtilities.PathToValidFileName(jobChange.DestinationSynchronizer.Identifier),
                Path.GetFileName(jobChange.Change.FilePath)
                );

            if (jobChange.DestinationSynchronizer.FileSystemDestination != null)
            {
                var converted = jobChange.DestinationSynchronizer.FileSystemDestination.GetDestinationUploadFileName(context, jobChange, result);
                if (converted != null)
                {
                    result = converted;
                }
            }

            return result;
        }

        /// <summary>
        /// Sends the local content file to the destination. The steps are: get or create the
        /// temporary destination entry, pick the write interface, check that the local file exists
        /// and is not a partial placeholder, write the content (resuming from the entry's size when
        /// partial content is supported), and then push attributes and times with UpdateEntry.
        /// Errors recorded in the context become exceptions through context.Throw, which faults the
        /// caller's task.
        /// </summary>
        protected virtual async Task UploadDestination(SyncJobChange jobChange)
        {
            if (jobChange is null)
                throw new ArgumentNullException(nameof(jobChange));

            if (jobChange.Change.IsDirectory)
                throw new SynchronizationException("SYN0017: JobChange " + jobChange.Trace() + " cannot upload a directory.");

            var context = Synchronizer.NewContext(this, null, null);
            if (context is null)
                throw new InvalidOperationException();

            // Set before the destination entry is awaited, so a pass that sees the Uploading
            // status meanwhile does not start a second upload, and removed in finally on every
            // exit path.
            _uploadings[jobChange.State.ChangeId] = true;
            try
            {
                var entry = await GetDestinationEntryAsync(context, jobChange, true).ConfigureAwait(false);
                // context.Throw surfaces any recorded error as an exception. If it returns
                // instead, the method ends normally and the caller's task marks the change
                // Uploaded.
                if (entry is null)
                {
                    Log(TraceLevel.Warning, jobChange.DestinationSynchronizer, $"Cannot find destination entry for change {jobChange.Trace()}.");
                    context.Throw();
                    return;
                }

                // fsa is filled only when fsw is null. The code below always tests fsw first, so
                // exactly one of the two is used.
                ISyncFileSystemWriteAsync fsa = null;

                var fsw = jobChange.DestinationSynchronizer.FileSystemWrite;
                if (fsw is null)
                {
                    fsa = jobChange.DestinationSynchronizer.FileSystemWriteAsync;
                    if (fsa is null)
                        throw new SynchronizationException("SYN0018: JobChange " + jobChange.Trace() + " destination endpoint " + jobChange.DestinationSynchronizer?.ToString() + " is not writable.");
                }

                var path = GetSourceDownloadLocalPath(context, jobChange.Change);

                Log(TraceLevel.Verbose, jobChange.DestinationSynchronizer, $"Uploading destination for change {jobChange.Trace()} from path '{path}'.");

                var fi = new FileInfo(path);
                // If the local file is missing, a Changed event for the parent entry is queued on
                // the source endpoint so the source is looked at again. The method then returns
                // normally, and the caller marks the change Uploaded.
                if (!fi.Exists)
                {
                    var sync = jobChange.SourceSynchronizer;
                    Log(TraceLevel.Warning, jobChange.DestinationSynchronizer, $"File at path '{path}' doesn't exist. Calling for '{sync?.Identifier}' update on parent entry '{jobChange.Change.ParentEntryId}'.");
                    if (sync != null)
                    {
                        var parentEntry = new StateSyncEntry();
                        parentEntry.Id = jobChange.Change.ParentEntryId;
                        sync.AddFileSystemEvent(new SyncFileSystemEventArgs(
                            SyncFileSystemEventType.Changed,
                            DateTime.Now,
                            parentEntry,
                            null));
                    }
                    return;
                }

                // The IPC server reports the on-demand file state. A placeholder only partially on
                // disk has no complete local data, so the upload is skipped; the normal return
                // still leads the caller to mark the change Uploaded.
                var state = IpcServer.Default.GetOnDemandFileState(path);
                if (state.HasFlag(SB_PLACEHOLDER_STATE.SB_PLACEHOLDER_STATE_PARTIALLY_ON_DISK))
                {
                    Log(TraceLevel.Warning, jobChange.DestinationSynchronizer, $"File at path '{path}' is a placeholder partially on disk. It cannot be used as a source for data.");
                    return;
                }

                var options = new SyncSetEntryContentOptions()
                {
                    CancellationToken = _cancellationTokenSource.Token,
                    JobChange = jobChange
                };

                // && binds tighter than ||, so this reads as "fsw supports partial content, or fsa
                // supports partial content".
                if (fsw != null && fsw.HasCapability(SyncFileSystemCapability.SetPartialContent) ||
                    fsa != null && fsa.HasCapability(SyncFileSystemCapability.SetPartialContent))
                {
                    // Resume example: a local file of 1000 bytes and a destination entry of Size
                    // 400 give Offset 400 and Count 600, and the stream seeks to 400 below. With a
                    // destination Size of 0 or less, Count is the whole 1000 and Offset is left
                    // unset.
                    options.Count = fi.Length;
                    if (entry.Size > 0)
                    {
                        options.Offset = entry.Size;
                        options.Count -= options.Offset;
                    }

                    // A LoggedStream opened with Open and Read is not moved to its end, so the
                    // explicit Seek positions it at the resume point.
                    using (var file = new LoggedStream(jobChange.DestinationSynchronizer, jobChange, path, FileMode.Open, FileAccess.Read))
                    {
                        if (entry.Size > 0)
                        {
                            file.Seek(entry.Size, SeekOrigin.Begin);
                        }

                        if (fsw != null)
                        {
                            Log(TraceLevel.Verbose, jobChange.DestinationSynchronizer, $"Calling {fsw.GetType().FullName}.SetEntryContentAsync entry:{entry.Trace()} offset:{options.Offset} count:{options.Count}");
                            await MultiPointSynchronizer.SafeCallAsync(
                                context,
                                SetEntryContentAsync(fsw, context, entry, file, options)).ConfigureAwait(false);
                        }
                        else
                        {
                            Log(TraceLevel.Verbose, jobChange.DestinationSynchronizer, $"Calling {fsa.GetType().FullName}.SetEntryContentAsync entry:{entry.Trace()} offset:{options.Offset} count:{options.Count}");
                            await MultiPointSynchronizer.SafeCallAsync(
                                context,
                                SetEntryContentAsync(fsa, context, entry, file, options)).ConfigureAwait(false);
                        }
                        // Errors are thrown inside the using block, so the file stream is disposed
                        // while the exception unwinds.
                        if (context.HasErrors)
                            context.Throw();
                    }
                }
                else
                {
                    // Without partial-content support the whole file is sent, and the options
                    // carry no Offset or Count.
                    using (var file = new LoggedStream(jobChange.DestinationSynchronizer, jobChange, path, FileMode.Open, FileAccess.Read))
                    {
                        if (fsw != null)
                        {
                            Log(TraceLevel.Verbose, jobChange.DestinationSynchronizer, $"Calling {fsw.GetType().FullName}.SetEntryContentAsync entry:{entry.Trace()}");
                            await MultiPointSynchronizer.SafeCallAsync(
                                context,
                                SetEntryContentAsync(fsw, context, entry, file, options)).ConfigureAwait(false);
                        }
                        else
                        {
                            Log(TraceLevel.Verbose, jobChange.DestinationSynchronizer, $"Calling {fsa.GetType().FullName}.SetEntryContentAsync entry:{entry.Trace()}");
                            await MultiPointSynchronizer.SafeCallAsync(
                                context,
                                SetEntryContentAsync(fsa, context, entry, file, options)).ConfigureAwait(false);
                        }
                        if (context.HasErrors)
                            context.Throw();
                    }
                }

                // The source change's attributes and times are applied after the content is
                // written and sent with a separate UpdateEntry call.
                entry.Attributes = jobChange.Change.Attributes;
                entry.CreationTime = jobChange.Change.CreationTime;
                entry.LastWriteTime = jobChange.Change.LastWriteTime;

                if (fsw != null)
                {
                    MultiPointSynchronizer.SafeCall(context, () => fsw.UpdateEntry(context, entry, null));
                }
                else
                {
                    // SafeCall runs the lambda and yields the task returned by UpdateEntryAsync,
                    // which is then awaited.
                    await MultiPointSynchronizer.SafeCall(context, () => fsa.UpdateEntryAsync(context, entry, null)).ConfigureAwait(false);
                }

                if (context.HasErrors)
                    context.Throw();

                Log(TraceLevel.Verbose, jobChange.DestinationSynchronizer, $"Uploaded destination for change {jobChange.Trace()}.");
            }
            finally
            {
                _uploadings.TryRemove(jobChange.State.ChangeId, out var _);
            }
        }

        /// <summary>
        /// Two overloads, so each call site binds by the static type of fsw or fsa without a cast.
        /// </summary>
        private Task SetEntryContentAsync(ISyncFileSystemWrite fs, SyncContext context, StateSyncEntry entry, Stream file, SyncSetEntryContentOptions options) => fs.SetEntryContentAsync(context, entry, file, options);
        private Task SetEntryContentAsync(ISyncFileSystemWriteAsync fs, SyncContext context, StateSyncEntry entry, Stream file, SyncSetEntryContentOptions options) => fs.SetEntryContentAsync(context, entry, file, options);

        /// <summary>
        /// Fetches the source content into the local temporary file. A missing change or source
        /// endpoint is logged, and the method returns normally, so the caller still marks the
        /// download Downloaded. Directories and sources without a read interface throw instead.
        /// </summary>
        protected virtual async Task DownloadSource(SyncJobChange jobChange)
        {
            if (jobChange is null)
                throw new ArgumentNullException(nameof(jobChange));

            if (jobChange.Change is null)
            {
                Log(TraceLevel.Warning, jobChange.SourceSynchronizer, $"Cannot find change {jobChange.State.ChangeId}. Cannot download change {jobChange.Trace()}.");
                return;
            }

            if (jobChange.Change.IsDirectory)
                throw new SynchronizationException("SYN0019: JobChange " + jobChange.Trace() + " destination endpoint " + jobChange.DestinationSynchronizer?.ToString() + " cannot download from a directory.");

            var ep = jobChange.SourceSynchronizer;
            if (ep is null)
            {
                Log(TraceLevel.Warning, jobChange.SourceSynchronizer, $"Cannot find source EndPoint '{jobChange.Change.EventEndPointIdentifier}'. Cannot download change {jobChange.Trace()}.");
                return;
            }

            if (ep.FileSystemRead is null)
                throw new SynchronizationException("SYN0020: JobChange " + jobChange.Trace() + " source endpoint " + ep?.ToString() + " is not readable.");

            var context = Synchronizer.NewContext(this, null, null);
            if (context is null)
                throw new InvalidOperationException();

            var path = GetSourceDownloadLocalPath(context, jobChange.Change);

            try
            {
                Log(TraceLevel.Verbose, jobChange.SourceSynchronizer, $"Downloading source for change {jobChange.Trace()}.");

                var options = new SyncGetEntryContentOptions()
                {
                    CancellationToken = _cancellationTokenSource.Token,
                    JobChange = jobChange
                };

                var info = new FileInfo(path);
                // The capability is checked on ep.FileSystem, while the content itself is read
                // through ep.FileSystemRead in GetEntryContentAsync.
                if (ep.FileSystem.HasCapability(SyncFileSystemCapability.GetPartialContent))
                {
                    // Resume uses the local file length as the offset. Example: change Size 1000
                    // with 400 bytes already on disk gives Offset 400 and Count 600. LoggedStream
                    // opened with OpenOrCreate+Write creates a missing file and seeks to the end, so
                    // new bytes are appended after the existing 400.
                    options.Count = jobChange.Change.Size;
                    if (info.Exists)
                    {
                        options.Offset = info.Length;
                        options.Count -= options.Offset;
                    }
                    using (var file = new LoggedStream(ep, jobChange, info.FullName, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        await MultiPointSynchronizer.SafeCallAsync(
                            context,
                            GetEntryContentAsync(
                            context,
                            ep,
                            jobChange.Change,
                            file,
                            options)).ConfigureAwait(false);
                        if (context.HasErrors)
                            context.Throw();
                    }
                }
                else
                {
                    // Without partial-content support, FileMode.Create truncates any leftover
                    // partial file and the full Size is requested from offset zero.
                    options.Count = jobChange.Change.Size;
                    using (var file = new LoggedStream(ep, jobChange, info.FullName, FileMode.Create, FileAccess.Write))
                    {
                        await MultiPointSynchronizer.SafeCallAsync(
                            context,
                            GetEntryContentAsync(
                            context,
                            ep,
                            jobChange.Change,
                            file,
                            options)).ConfigureAwait(false);
                        if (context.HasErrors)
                            context.Throw();
                    }
                }

                // Times are set after the using block has closed the stream, so a final write or
                // flush on close cannot move the last-write time afterwards. The change's times
                // are converted to local time for these APIs.
                File.SetLastWriteTime(info.FullName, jobChange.Change.LastWriteTime.LocalDateTime);
                File.SetCreationTime(info.FullName, jobChange.Change.CreationTime.LocalDateTime);

                Log(TraceLevel.Verbose, jobChange.SourceSynchronizer, $"Downloaded source for change {jobChange.Trace()}.");
            }
            finally
            {
                _downloadings.TryRemove(jobChange.State.ChangeId, out var _);
            }
        }

        /// <summary>
        /// Builds a minimal entry from the change, with only Id, ParentId and a bare file name,
        /// because the read interface expects an entry rather than a change.
        /// </summary>
        private Task GetEntryContentAsync(SyncContext context, EndPointSynchronizer ep, StateSyncChange change, Stream fs, SyncGetEntryContentOptions options)
        {
            var entry = new StateSyncEntry();
            entry.Id = change.EntryId;
            entry.ParentId = change.ParentEntryId;
            entry.FileName = Path.GetFileName(change.FilePath);

            return ep.FileSystemRead.GetEntryContentAsync(context, entry, fs, options);
        }

        /// <summary>
        /// Uses "???" when the endpoint is null, as with the missing-source warning in GetJobState.
        /// </summary>
        protected void Log(TraceLevel level, EndPointSynchronizer synchronizer, object value, [CallerMemberName] string methodName = null)
            => Log(level, synchronizer != null ? synchronizer.Identifier : "???", value, methodName);

        /// <summary>
        /// Every message gets the prefix "CM(id):" and goes to the synchronizer's log with the
        /// caller's member name.
        /// </summary>
        protected virtual void Log(TraceLevel level, string synchronizer, object value, [CallerMemberName] string methodName = null)
            => Synchronizer.Log(level, "CM(" + synchronizer + "):" + (value != null ? value.ToString() : null), methodName);

        /// <summary>
        /// Stream wrapper over a FileStream that logs each operation with the prefix "CMS(id):".
        /// The share mode comes from the synchronizer's GetFileOpenShare. Write access creates the
        /// parent directory first. Open or OpenOrCreate with Write positions the stream at the end,
        /// so new bytes are appended; Create truncates.
        /// </summary>
        private class LoggedStream : Stream
        {
            private readonly FileStream _stream;
            private readonly EndPointSynchronizer _synchronizer;
            private readonly SyncJobChange _jobChange;

            public LoggedStream(EndPointSynchronizer synchronizer, SyncJobChange jobChange, string path, FileMode mode, FileAccess access)
            {
                var share = synchronizer.MultiPointSynchronizer.GetFileOpenShare(synchronizer, jobChange, path, mode, access);
                FilePath = path;
                _synchronizer = synchronizer;
                _jobChange = jobChange;

                Log(TraceLevel.Verbose, $"Init stream({FilePath}) mode:{mode} access:{access} share:{share} change:{_jobChange.Trace()}");

                // Only exact FileAccess.Write creates the directory; ReadWrite would not.
                if (access == FileAccess.Write)
                {
                    IOUtilities.FileCreateDirectory(path, true);
                }

                // Open failures are logged and rethrown unchanged, so callers see the original
                // exception.
                try
                {
                    _stream = new FileStream(
                        path,
                        mode,
                        access,
                        share);
                }
                catch (Exception ex)
                {
                    Log(TraceLevel.Warning, $"Init stream({FilePath}) change:{_jobChange.Trace()} failed:{ex.Message}");
                    throw;
                }

                // This end positioning is what makes a resumed download append after the bytes
                // already on disk.
                if ((mode == FileMode.Open || mode == FileMode.OpenOrCreate) && access == FileAccess.Write)
                {
                    _stream.Seek(0, SeekOrigin.End);
                }
            }

            public string FilePath { get; }

            public override bool CanSeek => _stream.CanSeek;

            public override bool CanRead => _stream.CanRead;

            public override bool CanWrite => _stream.CanWrite;

            public override long Length => _stream.Length;

            /// <summary>
            /// The setter logs both the old and the new position, which makes seeks done by
            /// endpoint code visible in the trace.
            /// </summary>
            public override long Position
            {
                get => _stream.Position;
                set
                {
                    var oldPos = _stream.Position;
                    _stream.Position = value;
                    Log(TraceLevel.Verbose, $"Stream({FilePath}) oldpos:{oldPos} newpos: {_stream.Position} change:{_jobChange.Trace()}");
                }
            }

            public override string ToString() => FilePath;

            public override long Seek(long offset, SeekOrigin origin)
            {
                var result = _stream.Seek(offset, origin);
                Log(TraceLevel.Verbose, $"Stream({FilePath}) offset:{offset} newpos: {result} change:{_jobChange.Trace()}");
                return result;
            }

            public override void SetLength(long value)
            {
                _stream.SetLength(value);
                Log(TraceLevel.Verbose, $"Stream({FilePath}) length:{value} change:{_jobChange.Trace()}");
            }

            /// <summary>
            /// The position is captured before reading, so the log shows where the bytes came from,
            /// not where the stream ended up.
            /// </summary>
            public override int Read(byte[] buffer, int offset, int count)
            {
                var pos = _stream.Position;
                var read = _stream.Read(buffer, offset, count);
                Log(TraceLevel.Verbose, $"Stream({FilePath}) {read} byte(s) at offset {pos} change:{_jobChange.Trace()}");
                return read;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                var pos = _stream.Position;
                _stream.Write(buffer, offset, count);
                Log(TraceLevel.Verbose, $"Stream({FilePath}) {count} byte(s) at offset {pos} change:{_jobChange.Trace()}");
            }

            public override void Flush()
            {
                _stream.Flush();
            }

            /// <summary>
            /// Only the disposing path touches the inner stream; a finalizer call skips it.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                base.Dispose(disposing);
                if (disposing)
                {
                    Log(TraceLevel.Verbose, $"Stream({FilePath}) change:{_jobChange.Trace()}");
                    _stream.Dispose();
                }
            }

            /// <summary>
            /// Forwarded without logging, unlike the other operations.
            /// </summary>
            public override Task FlushAsync(CancellationToken cancellationToken)
            {
                return _stream.FlushAsync(cancellationToken);
            }

            /// <summary>
            /// Logs the requested count at the starting position after the asynchronous write
            /// completes.
            /// </summary>
            public override async Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
            {
                var pos = _stream.Position;
                await _stream.WriteAsync(buffer, offset, count, cancellationToken).ConfigureAwait(false);
                Log(TraceLevel.Verbose, $"Stream({FilePath}) {count} byte(s) at offset {pos} change:{_jobChange.Trace()}");
            }

            /// <summary>
            /// Logs the actual number of bytes read, which can be smaller than count, at the
            /// position before the read.
            /// </summary>
            public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
            {
                var pos = _stream.Position;
                var read = await _stream.ReadAsync(buffer, offset, count, cancellationToken).ConfigureAwait(false);
                Log(TraceLevel.Verbose, $"Stream({FilePath}) {read} byte(s) at offset {pos} change:{_jobChange.Trace()}");
                return read;
            }

            private void Log(TraceLevel level, object value, [CallerMemberName] string methodName = null)
                => _synchronizer.MultiPointSynchronizer.Log(level, "CMS(" + _synchronizer.Identifier + "):" + (value != null ? value.ToString() : null), methodName);
        }

        /// <summary>
        /// Runs its work once, guarded by the flag. Only an explicit Dispose cancels and disposes
        /// the token source; the finalizer path only sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    var c = _cancellationTokenSource;
                    if (c != null)
                    {
                        c.Cancel();
                        c.Dispose();
                    }
                }

                _disposedValue = true;
            }
        }

        /// <summary>
        /// The finalizer passes false, so no managed object is touched during finalization.
        /// </summary>
        ~ContentMover()
        {
            Dispose(false);
        }

        /// <summary>
        /// Suppresses finalization, since the cancellation source has already been released.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
