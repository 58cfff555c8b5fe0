using System;
using System.Globalization;
using System.IO;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Applications.Tray.Workflows
{
    /// <summary>
    /// Workflow that will test alternate data streams on the system, from the workspace folder location.
    /// </summary>
    public class RunAlternateDataStreamTestOnStartupWorkflow : IRunAlternateDataStreamTestOnStartupWorkflow
    {
        /// <summary>
        /// The possible results of the workflow.
        /// </summary>
        private enum WorkflowResult
        {
            Success,
            ReadOrWriteFailure,
            Exception
        }

        private readonly IAnalytics _analytics;
        private readonly IAlternateDataStreamTestWorkflowSettings _settings;
        private readonly IAlternateDataStreamsOperations _adsops;
        private readonly IFileSystem _fileSystem;
        private readonly FilePath _filePath;
        private readonly FilePath _adsFilePath;

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="RunAlternateDataStreamTestOnStartupWorkflow" /> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <param name="adsops">The ADS operations interface.</param>
        /// <param name="analytics">The analytics interface.</param>
        /// <param name="fileSystem">The implementation of a file system class.</param>
        public RunAlternateDataStreamTestOnStartupWorkflow(IAlternateDataStreamTestWorkflowSettings settings, IAlternateDataStreamsOperations adsops, IAnalytics analytics, IFileSystem fileSystem)
        {
            Check.IsNotNull(settings, nameof(settings));
            Check.IsNotNull(adsops, nameof(adsops));
            Check.IsNotNull(analytics, nameof(analytics));
            Check.IsNotNull(fileSystem, nameof(fileSystem));

            _analytics = analytics;
            _settings = settings;
            _adsops = adsops;
            _fileSystem = fileSystem;

            // The paths are fixed at construction, so a later change of workspace is not picked up
            // by this instance.
            string workspaceLocation = _settings.WorkspaceLocation;
            _filePath = new FilePath(System.IO.Path.Combine(workspaceLocation, "testNtfsAlternateDataStream.txt"));
            // The ":metadata" suffix names an alternate stream of the test file and does not
            // create a separate file. The main file must exist before the stream is written.
            _adsFilePath = new FilePath(System.IO.Path.Combine(workspaceLocation, "testNtfsAlternateDataStream.txt:metadata"));
        }

        /// <summary>
        /// Launches workflow to test ntfs alternate data streams.
        /// </summary>
        public void LaunchWorkflow()
        {
            AnalyticsEvent analyticsEvent = new AnalyticsEvent("Applicaton Lifecycle", "AlternateDataStreamStartupTest", CultureInfo.CurrentUICulture.Name);
            try
            {
                // An existing test file is reused and not overwritten. It is still deleted in the
                // finally block.
                if (!_fileSystem.FileExists(_filePath))
                {
                    _fileSystem.FileWriteAllText(_filePath, "This is text for the main file.");
                }

                // Attempt to write/read a data stream on the file in the workspace.
                if (_adsops.WriteToAdsStream(_adsFilePath, "This is text for the alternate data stream."))
                {
                    string? readResult = null;

                    readResult = _adsops.ReadFromAdsStream(_adsFilePath);

                    // A successful write followed by a null read still counts as a read or write
                    // failure.
                    analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.EventSubType] = (readResult != null) ? WorkflowResult.Success.ToString() : WorkflowResult.ReadOrWriteFailure.ToString();
                }
                else
                {
                    analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.EventSubType] = WorkflowResult.ReadOrWriteFailure.ToString();
                }
            }
            catch (Exception exception)
            {
                // If we were unable to perform the operations, record the exception
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.EventSubType] = WorkflowResult.Exception.ToString();
                // The full exception text, including the stack, goes into the analytics event.
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.EventDetails] = exception.ToString();
            }
            finally
            {
                // We attempt to remove the test file.
                if (_fileSystem.FileExists(_filePath))
                {
                    // Deleting the main file also removes its alternate stream. If this throws,
                    // the finally block stops and the event is not tracked.
                    _fileSystem.FileDelete(_filePath);
                }

                // We want to log the file system, because NTFS is required.
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.HostFileSystemType] = new DriveInfo(_settings.WorkspaceLocation).DriveFormat;

                // The event is tracked on every path, including exceptions, unless the cleanup or
                // the drive query above throws.
                _analytics.TrackEvent(analyticsEvent);
            }
        }
    }
}
