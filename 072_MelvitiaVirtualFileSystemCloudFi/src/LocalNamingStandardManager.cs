/*
 * Keeps local folder and file properties in step with naming-standard events. The constructor
 * subscribes two handlers to the notifier, and each handler passes the event data to the matching
 * public method. Those methods write through the property manager only while settings report the
 * naming standard as enabled, and they log any failure instead of throwing it. Dispose detaches
 * both handlers, so the notifier stops calling this instance.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    /// <summary>
    /// Manages local naming standard related file attributes.
    /// </summary>
    internal sealed class LocalNamingStandardManager : ILocalNamingStandardManager, IDisposable
    {
        private readonly ILogger _logger;
        private readonly IWriteOnlyCustomPropertyManager _propertyManager;
        private readonly INamingStandardChangedNotifier _namingStandardChangeNotifier;
        private readonly INamingStandardSettings _namingStandardSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalNamingStandardManager"/> class.
        /// </summary>
        /// <param name="logger">The logging instance.</param>
        /// <param name="propertyManager">The write only property manager.</param>
        /// <param name="namingStandardChangeNotifier"> That gets fired when naming standard is changed.</param>
        /// <param name="namingStandardSettings">Provides naming standard settings.</param>
        public LocalNamingStandardManager(
            ILogger logger,
            IWriteOnlyCustomPropertyManager propertyManager,
            INamingStandardChangedNotifier namingStandardChangeNotifier,
            INamingStandardSettings namingStandardSettings)
        {
            Check.IsNotNull(logger, nameof(logger));
            Check.IsNotNull(propertyManager, nameof(propertyManager));
            Check.IsNotNull(namingStandardChangeNotifier, nameof(namingStandardChangeNotifier));
            Check.IsNotNull(namingStandardSettings, nameof(namingStandardSettings));

            _logger = logger.CreateContextLogger(nameof(LocalNamingStandardManager));
            _propertyManager = propertyManager;
            _namingStandardChangeNotifier = namingStandardChangeNotifier;
            // Subscribing here ties this instance to the notifier until Dispose removes the
            // handlers.
            _namingStandardChangeNotifier.NamingStandardChanged += OnNamingStandardChanged;
            _namingStandardChangeNotifier.ComplianceStatusChanged += OnComplianceStatusChanged;
            _namingStandardSettings = namingStandardSettings;
        }

        /// <summary>
        /// The returned task is not awaited, so the handler returns before the property write
        /// finishes. Failures still reach the log because the called method catches every exception
        /// itself.
        /// </summary>
        private void OnNamingStandardChanged(object sender, NamingStandardChangedEventArgs e) => SetNamingStandardStatusOnFolderAsync(e.ParentFolder, e.FolderPath, e.NamingStandard);

        /// <inheritdoc/>
        public async Task SetNamingStandardStatusOnFolderAsync(string parentFolder, string targetFolder, IFolderNamingStandard namingStandard)
        {

            try
            {
                // The setting is read on each call, so turning it on or off affects the next
                // event. While it is off, the call finishes without writing anything.
                if (_namingStandardSettings.IsNamingStandardEnabled)
                {
                    // Path.Combine joins the two parts: "C:\W" and "Docs" become "C:\W\Docs". If
                    // targetFolder is rooted, parentFolder is dropped. The naming standard is
                    // passed as a one-element array.
                    await _propertyManager.UpdateFolderLocalStateAsync(
                    new Autodesk.Common.IO.FileSystemPath(Path.Combine(parentFolder, targetFolder)),
                    new[] { namingStandard });
                }
            }
            catch (Exception ex)
            {
                // Only the target folder name goes into the log, not the combined path.
                _logger.Log(
               LogType.Error,
               ex,
               "Unable to update local folder state of folder {0} for naming standard",
               targetFolder);
            }
        }

        /// <summary>
        /// Like the folder handler, this discards the task and relies on the called method's own
        /// catch for errors.
        /// </summary>
        private void OnComplianceStatusChanged(object sender, ComplianceStatusChangedEventArgs e) => SetComplianceStatusOnFileAsync(e.FilePath, e.ComplianceInformation);

        /// <inheritdoc/>
        public async Task SetComplianceStatusOnFileAsync(Autodesk.Common.IO.FilePath filePath, IFileComplianceInformation fileComplianceInformation)
        {
            try
            {
                if (_namingStandardSettings.IsNamingStandardEnabled)
                {
                    await _propertyManager.SetComplianceStatusPropertyAsync(filePath, fileComplianceInformation);
                }
            }
            catch (Exception ex)
            {
                _logger.Log(
               LogType.Error,
               ex,
               "Unable to update compliance status of file {0} for non-compliant file name",
               filePath);
            }
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            // Both handlers must be removed here, because the constructor attached both.
            _namingStandardChangeNotifier.NamingStandardChanged -= OnNamingStandardChanged;
            _namingStandardChangeNotifier.ComplianceStatusChanged -= OnComplianceStatusChanged;
        }
    }
}
