/*
 * At startup, scans each mounted drive's workspace folder for paths with trailing whitespace or
 * paths judged too long. It sends per-drive counts to analytics and the log, and writes both path
 * lists to report files in the log folder. If any whitespace path was found, it shows a dialog.
 * LaunchWorkflow runs the scan on a thread-pool task, then calls ShowGui after the await. The
 * cancellation token is checked between steps, and a cancelled scan returns false so no dialog
 * appears. Scan exceptions become failure analytics events instead of reaching the caller. One
 * GUID per instance groups all the events of a run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Commands;
using Melvitia.Applications.Tray.Dialogs.MessageBox;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.Common.Utilities.Interfaces;
using Melvitia.Core;
using Melvitia.Core.Drive;
using Melvitia.VirtualFileSystem.Contracts;
using Melvitia.VirtualFileSystem.Contracts.ExtensionMethods;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Applications.Tray.Workflows;

internal sealed class UnsupportedPathsStartupWorkflowLauncher : IStartupUnsupportedPathsCheckWorkflowLauncher
{
    /// <summary>
    /// Value for the Result dimension on events that report a completed drive scan.
    /// </summary>
    private const string StartupResultSuccess = "Success";

    /// <summary>
    /// Value for the Result dimension on events that report an exception, either per drive or for
    /// the whole scan.
    /// </summary>
    private const string StartupResultFailure = "Failure";

    // constant filenames used to save the list of problematic paths
    private const string LongPathsReportFilename = "startup_longpath.txt";
    /// <summary>
    /// Both report files sit in the log folder returned by ILogPathProvider, under these fixed
    /// names.
    /// </summary>
    private const string WhitespacePathsReportFilename = "startup_whitespace.txt";

    private readonly ILogger _logger;

    private readonly IDriveSelector _driveSelector;
    private readonly IShowUrlCommandFactory _showUrlCommandFactory;
    private readonly IAnalytics _analytics;
    private readonly Autodesk.Common.IO.IFileSystem _fileSystem;
    private readonly IFileSystem _melvitiaFileSystem;
    private readonly IFileSystemUtils _fileSystemUtils;
    /// <summary>
    /// Generated once in the constructor and passed to every analytics event from this instance, so
    /// events from one startup check can be matched.
    /// </summary>
    private readonly string _guidString;
    private readonly FilePath _longPathsReportFilePath;
    private readonly FilePath _whitespacePathsReportFilePath;

    /// <summary>
    /// Dependencies are stored without null checks. Both report paths are built once here from the
    /// log folder.
    /// </summary>
    public UnsupportedPathsStartupWorkflowLauncher(
        IDriveSelector driveSelector,
        ILogPathProvider logPathProvider,
        IShowUrlCommandFactory showUrlCommandFactory,
        IAnalytics analytics,
        ILogger logger,
        Autodesk.Common.IO.IFileSystem autodeskCommonFileSystem,
        IFileSystem melvitiaCommonFileSystem,
        IFileSystemUtils fileSystemUtils)
    {
        this._driveSelector = driveSelector;
        this._showUrlCommandFactory = showUrlCommandFactory;
        this._analytics = analytics;
        this._fileSystem = autodeskCommonFileSystem;
        this._melvitiaFileSystem = melvitiaCommonFileSystem;
        this._fileSystemUtils = fileSystemUtils;

        this._logger = logger.CreateContextLogger("StartupWhitespaceCheck");

        this._guidString = Guid.NewGuid().ToString();
        this._longPathsReportFilePath = new FilePath(Path.Combine(logPathProvider.GetLogPath(), UnsupportedPathsStartupWorkflowLauncher.LongPathsReportFilename));
        this._whitespacePathsReportFilePath = new FilePath(Path.Combine(logPathProvider.GetLogPath(), UnsupportedPathsStartupWorkflowLauncher.WhitespacePathsReportFilename));
    }

    public async Task LaunchWorkflow(CancellationToken cancellationToken)
    {
        // Task.Run keeps the recursive scan off the calling thread. If the token is already
        // cancelled before the task starts, the task is cancelled and this await throws instead of
        // returning false.
        var hasProblematicPathsResult = await Task.Run(() => GatherResultsAndReportAnalytics(cancellationToken), cancellationToken);

        if (hasProblematicPathsResult)
        {
            // Reached only when at least one whitespace path was found. Long paths alone never
            // show the dialog.
            ShowGui(cancellationToken);
        }
    }

    private bool GatherResultsAndReportAnalytics(CancellationToken cancellationToken)
    {
        try
        {
            // The performance log is disposed whether the scan returns or throws, so its timing
            // covers both outcomes.
            using (_logger.CreatePerformanceLog(LogType.Verbose, null, null, "Check workspaces for problematic paths"))
            {
                return GatherWhitespaceIssues(cancellationToken);
            }
        }
        catch (Exception ex)
        {
            // After cancellation the exception is dropped silently. Any other exception produces
            // one failure event labelled General, plus an error log entry, and the method returns
            // false.
            if (cancellationToken.IsCancellationRequested)
                return false;

            var analyticsEvent = new AnalyticsEvent("Applicaton Lifecycle", "StartupWhitespaceCheck", _guidString);
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Label] = "General";
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Result] = UnsupportedPathsStartupWorkflowLauncher.StartupResultFailure;
            analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.ErrorDetails] = ex.ToString();
            _analytics.TrackEvent(analyticsEvent);

            _logger.Log(LogType.Error, ex, "Error scanning workspace folder structures for unsupported paths on startup");
        }

        return false;
    }

    private bool GatherWhitespaceIssues(CancellationToken cancellationToken)
    {
        List<string> whitespacePaths = new List<string>();
        List<string> longPaths = new List<string>();

        if (cancellationToken.IsCancellationRequested)
            return false;

        // Each drive has its own try block, so one failing drive records a failure event and the
        // loop moves on to the next drive.
        foreach (var drive in _driveSelector.GetMountedDrives())
        {
            try
            {
                if (cancellationToken.IsCancellationRequested)
                    return false;

                var root = drive.GetWorkspaceLocation();
                // Results are appended before the counts are taken. The cancellation check that
                // follows means a drive interrupted here sends no analytics event.
                var (entityCount, whitespacePathsResult, longPathsResult) = FindUnsupportedPathsForDrive(root, cancellationToken);
                whitespacePaths.AddRange(whitespacePathsResult);
                longPaths.AddRange(longPathsResult);

                int whitespacePathCount = whitespacePathsResult.Count;
                int longPathsCount = longPathsResult.Count;

                if (cancellationToken.IsCancellationRequested)
                    return false;

                // One success event per drive. For example, a drive with 1,200 entries, 3
                // trailing-whitespace paths and 1 long path reports 3, 1 and 1,200 as metrics.
                var analyticsEvent = new AnalyticsEvent("Applicaton Lifecycle", "StartupWhitespaceCheck", _guidString);
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Label] = drive.Settings.Name;
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Result] = UnsupportedPathsStartupWorkflowLauncher.StartupResultSuccess;
                analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.NumberAffectedWorkspaceWhitespaces] = whitespacePathCount;
                analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.NumberAffectedWorkspaceLongPaths] = longPathsCount;
                analyticsEvent.CustomMetrics[AnalyticsCustomMetrics.TotalWorkspaceEntities] = entityCount;
                _analytics.TrackEvent(analyticsEvent);

                _logger.Log(LogType.Warning, "Startup check for unsupported paths for connector {connector} found {whitespacePathCount} whitespace issues and {longPathsCount} long paths for {count} entities",
                                drive.Settings.Name, whitespacePathCount, longPathsCount, entityCount);
            }
            catch (Exception ex)
            {
                // Stop processing if cancel requested, driveRoot will be invalid if cancelled, so don't log any exceptions
                if (cancellationToken.IsCancellationRequested)
                    return false;

                // Uses the same event name and GUID as the success event, so a failed drive shows
                // up beside the successful ones with the exception text attached.
                var analyticsEvent = new AnalyticsEvent("Applicaton Lifecycle", "StartupWhitespaceCheck", _guidString);
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Label] = drive.Settings.Name;
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.Result] = UnsupportedPathsStartupWorkflowLauncher.StartupResultFailure;
                analyticsEvent.CustomDimensions[AnalyticsCustomDimensions.ErrorDetails] = ex.ToString();
                _analytics.TrackEvent(analyticsEvent);

                _logger.Log(LogType.Error, ex, "Error scanning workspace folder structures for connector {connector} unsupported paths on startup", drive.Settings.Name);
            }
        }

        // Both reports are written even when a list is empty, so old files are replaced by
        // placeholder text. An early return on cancellation skips the writing.
        WriteBadPathsToFile(_longPathsReportFilePath, longPaths);
        WriteBadPathsToFile(_whitespacePathsReportFilePath, whitespacePaths);

        // Long paths reach only the report file, the analytics and the log.
        return whitespacePaths.Count > 0; // we'll currently only show a popup for whitespace issues, so only care if whitespace issues found
    }

    private void WriteBadPathsToFile(FilePath filePath, List<string> paths)
    {
        string localPath = filePath.ToString();

        if (paths.Count > 0)
        {
            // make the output logically ordered in a text file, that has no impact on any analytics metrics
            paths.Sort();
            // Sort works on the list in place with the default culture-aware string comparison,
            // before the lines are written out.
            _melvitiaFileSystem.FileWriteAllLines(localPath, paths);
        }
        else
        {
            _melvitiaFileSystem.FileWriteAllText(localPath, "No problematic paths found");
        }
    }

    private (int entityCount, List<string> whitespacePaths, List<string> longPaths) FindUnsupportedPathsForDrive(FolderPath rootPath, CancellationToken cancellationToken)
    {
        int entityCount = 0;
        List<string> whitespacePaths = new List<string>();
        List<string> longPaths = new List<string>();

        if (cancellationToken.IsCancellationRequested)
            return (0, whitespacePaths, longPaths);

        // Every file and folder under the root is counted, and a single path can land in both
        // lists.
        foreach (string path in _fileSystem.GetAllPaths(rootPath.Value, "*", SearchOption.AllDirectories))
        {
            // A cancellation mid-scan throws away partial results and returns zero counts with
            // empty lists.
            if (cancellationToken.IsCancellationRequested)
                return (0, new List<string>(), new List<string>());

            entityCount++;

            if (path.HasTrailingWhitespace())
                whitespacePaths.Add(path);

            // The long-path rule belongs to IFileSystemUtils and is not decided here.
            if (_fileSystemUtils.HasLongPath(path))
                longPaths.Add(path);
        }

        return (entityCount, whitespacePaths, longPaths);
    }

    private void ShowGui(CancellationToken cancellationToken)
    {
        // Checked again because the dialog is shown after the await, and the token may have been
        // cancelled in between.
        if (cancellationToken.IsCancellationRequested)
            return;

        Help.CreateShowUrlLinkAndCommand(_showUrlCommandFactory, "https://help.example/view/CONNECT/{0}/?guid=Leading_Trailing_Spaces", out Uri helpUri, out ICommand helpCommand);
        new MessageBoxBuilder()
            .AddTitle(Resources.TrailingWhitespaceDialogTitle)
            .AddSubTitle(Resources.TrailingWhitespaceDialogSubtitle)
            .AddText(Resources.TrailingWhitespaceDialogMessage)
            .AddHelp(helpUri, helpCommand)
            .AddRichText(options =>
            {
                // The view-list link opens the whitespace report file through the same URL command
                // factory that is used for web links.
                options.AddHyperLinkedText(Resources.TrailingWhitespaceDialogViewListText, _showUrlCommandFactory.Create(_whitespacePathsReportFilePath.ToString()));
            })

            .AddOkButton()
            .Build()
            .Show();
    }
}
