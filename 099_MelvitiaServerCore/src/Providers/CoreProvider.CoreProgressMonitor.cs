/*
 * Reports the progress of a job through a job reporter and carries the job's cancellation source.
 * A monitor built with a chained monitor shares that monitor's job id and cancellation source. It
 * does not start jobs itself and forwards its step counts to the chained monitor, so several
 * pieces of work can report as one job. Steps set and completed turn into a percentage sent to the
 * reporter. A thumbnail for a single source item is fetched in the background. With no job
 * reporter, most reporting calls do nothing.
 */
using Autodesk.Common.Logging;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Server.Core.Exceptions;
using Melvitia.Server.Core.Utils;
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LogType = Autodesk.Common.Logging.LogType;

namespace Melvitia.Server.Core.Providers
{
    partial class CoreProvider
    {
        internal sealed partial class CoreProgressMonitor : IDisposable
        {
            private readonly IJobReporter _jobReporter;
            private readonly CoreExecutionContext _executionContext;
            /// <summary>
            /// Guards the step counters when steps finish on several threads.
            /// </summary>
            private readonly object _progressLocker = new object();
            /// <summary>
            /// Shared with every chained monitor, so cancelling any of them cancels all.
            /// </summary>
            private readonly CancellationTokenSource _cancellationToken;
            private readonly CoreProgressMonitor _chainedProgressMonitor;
            private int _numberOfSteps;
            private int _stepsCompleted;
            private bool _stepsFailed;

            public CoreProgressMonitor(CoreExecutionContext executionContext, IJobReporter jobReporter) : this(executionContext, jobReporter, null)
            {
            }

            /// <summary>
            /// A chained monitor takes the chained one's job id and cancellation source. A
            /// top-level monitor creates its own source and a new GUID job id.
            /// </summary>
            public CoreProgressMonitor(CoreExecutionContext executionContext, IJobReporter jobReporter, CoreProgressMonitor chainedProgressMonitor)
            {
                _jobReporter = jobReporter;
                _executionContext = executionContext;
                _chainedProgressMonitor = chainedProgressMonitor;
                if (_chainedProgressMonitor != null)
                {
                    _cancellationToken = chainedProgressMonitor._cancellationToken;
                    JobId = chainedProgressMonitor.JobId;
                }
                else
                {
                    _cancellationToken = new CancellationTokenSource();
                    JobId = Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture);
                }
            }

            public string JobId { get; }

            public CancellationToken CancellationToken => _cancellationToken.Token;

            public void StartJob(Task task, ICoreProvider destinationProvider, string jobName)
            {
                StartJob(task, destinationProvider, jobName, false);
            }

            public void StartJob(Task task, ICoreProvider destinationProvider, string jobName, bool isOnDemand)
            {
                StartJob(task, destinationProvider, jobName, isOnDemand, false, null, null);
            }

            /// <summary>
            /// Does nothing on a chained monitor, because the job was already started through the
            /// monitor it is chained to.
            /// </summary>
            public void StartJob(Task task,
                                 ICoreProvider destinationProvider,
                                 string jobName,
                                 bool isOnDemand,
                                 bool blockExit,
                                 ICoreProvider sourceProvider,
                                 System.Collections.Generic.IEnumerable<CoreItem> initialSourceItems)
            {
                if (_chainedProgressMonitor != null)
                {
                    return;
                }

                if (_jobReporter == null)
                {
                    return;
                }

                // A workspace destination is reported under the provider it serves, so the job
                // shows that provider's name and icon.
                ICoreProvider provider = destinationProvider.WorkspaceFor is null ? destinationProvider : destinationProvider.WorkspaceFor;
                var providerIcon = GetIcon(provider.Icon);
                _jobReporter.MonitorJob(task, JobId, provider.Name, providerIcon, jobName, isOnDemand, blockExit, _cancellationToken);

                // A thumbnail is set only for exactly one source item. Count() enumerates the
                // sequence to check this.
                if (sourceProvider != null && initialSourceItems != null && initialSourceItems.Count() == 1)
                {
                    SetJobThumbnail(sourceProvider, initialSourceItems.First());
                }
            }

            /// <summary>
            /// Passes null for the title, source provider and source items, and false for
            /// shouldParentToWindow.
            /// </summary>
            public void StartModalJob(Task task, nint parentWindowHandle, ICoreProvider destinationProvider, string jobName)
            {
                StartModalJob(task, parentWindowHandle, destinationProvider, jobName, null, null, null, false);
            }

            public void StartModalJob(Task task,
                                      IntPtr parentWindowHandle,
                                      ICoreProvider destinationProvider,
                                      string jobName,
                                      string title,
                                      bool shouldParentToWindow)
            {
                StartModalJob(task: task,
                              parentWindowHandle: parentWindowHandle,
                              destinationProvider: destinationProvider,
                              jobName: jobName,
                              title: title,
                              sourceProvider: null,
                              initialSourceItems: null, shouldParentToWindow);
            }

            /// <summary>
            /// Starts a job that will block execution of Inventor. the task should be completed by the application.
            /// </summary>
            /// <param name="task">task that represents the job</param>
            /// <param name="parentWindowHandle">handle to the windows applications lives in</param>
            /// <param name="destinationProvider">provider that we send the job to</param>
            /// <param name="jobName">name of the job</param>
            /// <param name="title">title of the job</param>
            /// <param name="sourceProvider">provider that we are pulling the data from</param>
            /// <param name="initialSourceItems">items that are being transferred</param>
            /// <param name="shouldParentToWindow">true if we want to parent the UI Part of the job to the window</param>
            public void StartModalJob(Task task,
                                      IntPtr parentWindowHandle,
                                      ICoreProvider destinationProvider,
                                      string jobName,
                                      string title,
                                      ICoreProvider sourceProvider,
                                      System.Collections.Generic.IEnumerable<CoreItem> initialSourceItems,
                                      bool shouldParentToWindow)
            {
                if (_chainedProgressMonitor != null)
                {
                    return;
                }

                if (_jobReporter == null)
                {
                    return;
                }

                // Like StartJob, the job is shown under the provider a workspace serves rather
                // than the workspace itself.
                ICoreProvider provider = destinationProvider.WorkspaceFor is null ? destinationProvider : destinationProvider.WorkspaceFor;
                var providerIcon = GetIcon(provider.Icon);
                _jobReporter.MonitorPrivateJob(task, parentWindowHandle, JobId, title, provider.Name, providerIcon, jobName, shouldParentToWindow, _cancellationToken);

                if (sourceProvider != null && initialSourceItems != null && initialSourceItems.Count() == 1)
                {
                    SetJobThumbnail(sourceProvider, initialSourceItems.First());
                }
            }

            public void CancelJob()
            {
                _cancellationToken.Cancel();
            }

            /// <summary>
            /// On a chained monitor the count is added to the chained monitor's total. The local
            /// count stays zero, so the UpdateProgress call that follows reports nothing from this
            /// monitor.
            /// </summary>
            public void SetNumberOfSteps(int numberOfSteps)
            {
                if (_chainedProgressMonitor != null)
                {
                    _chainedProgressMonitor.AddSteps(numberOfSteps);
                }
                else
                {
                    _numberOfSteps = numberOfSteps;
                }

                UpdateProgress();
            }

            /// <summary>
            /// Called from SetNumberOfSteps on a chained monitor, so totals from several chained
            /// monitors add up on the one at the top.
            /// </summary>
            private void AddSteps(int numberOfSteps)
            {
                _numberOfSteps += numberOfSteps;
            }

            /// <summary>
            /// A chained monitor passes the step up, so only the top monitor counts steps and
            /// reports progress.
            /// </summary>
            public void StepFinished()
            {
                lock (_progressLocker)
                {
                    if (_chainedProgressMonitor != null)
                    {
                        _chainedProgressMonitor.StepFinished();
                        return;
                    }

                    ++_stepsCompleted;
                    UpdateProgress();
                }
            }

            public void StepsFinished(int numberOfSteps)
            {
                lock (_progressLocker)
                {
                    if (_chainedProgressMonitor != null)
                    {
                        _chainedProgressMonitor.StepsFinished(numberOfSteps);
                        return;
                    }

                    _stepsCompleted += numberOfSteps;
                    UpdateProgress();
                }
            }

            public void StepsFailed()
            {
                _stepsFailed = true;
            }

            private void UpdateProgress()
            {
                if (_jobReporter == null)
                {
                    return;
                }

                if (_numberOfSteps == 0)
                {
                    return;
                }

                // Integer division truncates. For example, 3 of 8 steps gives 300 / 8 = 37
                // percent.
                int progress = (_stepsCompleted * 100) / _numberOfSteps;
                _jobReporter.UpdateJobProgress(JobId, progress);
            }

            public void SetJobStepDescription(string stepDescription)
            {
                _jobReporter?.SetJobStepDescription(JobId, stepDescription);
            }

            /// <summary>
            /// Exceptions here are logged and swallowed, so a thumbnail failure never stops the
            /// job.
            /// </summary>
            public void SetJobThumbnail(ICoreProvider sourceProvider, CoreItem sourceItem)
            {
                if (_jobReporter == null)
                {
                    return;
                }

                try
                {
                    // The icon is disposed when this block ends, right after it is handed to the
                    // reporter.
                    using (Icon jobIcon = GetIconForSourceItem(sourceProvider, sourceItem))
                    {
                        if (jobIcon == null)
                        {
                            return;
                        }

                        // The thumbnail is fetched on a background task, so the caller does not
                        // wait for the provider.
                        Task<Bitmap> thumbnailImageTask = Task.Run(() => TryGetThumbnail(sourceProvider: sourceProvider, sourceItem: sourceItem));
                        _jobReporter.SetJobThumbnail(JobId, jobIcon, thumbnailImageTask);
                    }
                }
                catch (Exception e)
                {
                    string message = "Exception during CoreProgressMonitor.SetJobThumbnail: " + e.Message;
                    Logger?.Log(messageTemplate: message, ex: e, logType: Autodesk.Common.Logging.LogType.Error, tags: Common.Utilities.Tags.CoreProvider);
                }
            }

            /// <summary>
            /// Asks for a 48-pixel thumbnail and returns null when there are no bytes or the call
            /// fails.
            /// </summary>
            private Bitmap TryGetThumbnail(ICoreProvider sourceProvider, CoreItem sourceItem)
            {
                try
                {
                    CoreThumbnail thumbnail = sourceProvider.GetThumbnail(_executionContext, sourceItem, 48);
                    if (thumbnail?.Bytes != null && thumbnail.Bytes.Any())
                    {
                        return thumbnail.Bytes.ToBitmap();
                    }
                }
                catch (Exception e)
                {
                    // A provider failure caused by a remoting exception returns null without
                    // logging.
                    if (e is ProviderException providerException && providerException.InnerException is System.Runtime.Remoting.RemotingException)
                    {
                        return null;
                    }

                    // Provider exceptions are logged as warnings, and any other exception as an
                    // error.
                    LogType logLevel = (e is ProviderException || e is ExpectedProviderException) ? LogType.Warning : LogType.Error;
                    string message = "Exception occurred during GetThumbnail: " + e.Message;
                    Logger?.Log(messageTemplate: message, ex: e, logType: logLevel, tags: Common.Utilities.Tags.CoreProvider);
                }

                return null;
            }
        }
    }
}
