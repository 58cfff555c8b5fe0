/*
 * Opens files and app-handler URIs through the shell using the injected process methods, then
 * brings the started process's window to the front. For files, OpenFileNew first lets
 * SpecialInventorOpenCommandHandling rewrite the executable and arguments. This passes an Inventor
 * project file at launch when the setting allows it and a project path is given. Start failures
 * surface as Win32Exception, which both open methods log, and OpenFileNew then returns false. A
 * null returned process is logged as a warning and is not treated as a failure.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Common.Logging;
using Autodesk.Extensions;

using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Collections;
using Melvitia.Server.Core.Host.Interfaces;

namespace Melvitia.Server.Core.Utils
{
    internal sealed class FileOpener : IFileOpener
    {
        readonly ILogger _logger;
        readonly IProcessMethods _processMethod;
        readonly INativeMethodHelper _nativeMethodHelper;

        public FileOpener(ILogger logger, IProcessMethods processMethod, INativeMethodHelper fileApplicationHelper)
        {
            // The logger is optional; it is scoped with the class name, and every later log call
            // is null-conditional.
            _logger = logger?.CreateContextLogger(new[] { nameof(FileOpener) }, null);

            // Both helpers are required, so a missing one fails at construction instead of at the
            // first open.
            _processMethod = processMethod ?? throw new ArgumentNullException(nameof(processMethod));
            _nativeMethodHelper = fileApplicationHelper ?? throw new ArgumentNullException(nameof(fileApplicationHelper));
        }

        public bool OpenFileNew(IntPtr parentWindowHandle, string fullPath, string ipjFilePath)
        {
            Check.IsNotNullOrWhitespace(fullPath, nameof(fullPath));
            try
            {
                var processInfoFileName = fullPath;
                var processInfoArguments = string.Empty;

                // By default the file itself is shell-executed with no arguments; the handler may
                // replace both with an executable and its switches.
                SpecialInventorOpenCommandHandling(fullPath, ipjFilePath, ref processInfoFileName, ref processInfoArguments);

                // ErrorDialog with the parent handle has Windows show its own error dialog, owned
                // by the caller's window, when the start fails.
                var startInfo = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = processInfoFileName,
                    ErrorDialog = true,
                    ErrorDialogParentHandle = parentWindowHandle,
                    Arguments = processInfoArguments
                };
                var process = _processMethod.Start(startInfo);
                // A null process still counts as success: it is only logged, and the method
                // returns true.
                if (process == null)
                {
                    _logger?.Log(
                        LogType.Warning,
                        new[]
                        {
                            KeyValuePairUtils.CreateStringPair("ProcessInfoFileName", processInfoFileName),
                            KeyValuePairUtils.CreateStringPair("ProcessInfoArguments", processInfoArguments)
                        },
                        "Received a null process what starting {FileName}", fullPath);
                }
                else
                {
                    ProcessWindowManager.BringProcessWindowToFront(process);
                }
            }
            catch (Win32Exception ex)
            {
                _logger?.Log(LogType.Error, ex, "Open command failed for {FileName}", fullPath);

                // Only Win32Exception is caught; any other exception from starting the process
                // propagates to the caller.
                return false;
            }
            return true;
        }

        void SpecialInventorOpenCommandHandling(string localFileFullPath, string ipjFilePath, ref string processInfoFileName, ref string processInfoArguments)
        {
            // if specifying is turned off, return.
            if (!ConfigurationSettings.SpecifyInventorProjectFileOnLaunch)
                return;

            // if not a known IPJ file, return.
            if (string.IsNullOrEmpty(ipjFilePath))
                return;

            // get the associated executable, if there is no associated app, it may come back with a DDE command.
            var extension = Path.GetExtension(localFileFullPath);
            // A file with no extension has no association to look up, so it keeps the default
            // shell open.
            if (string.IsNullOrEmpty(extension))
                return;

            var associatedExe = _nativeMethodHelper.AssociatedExecutableForExtension(extension);
            if (string.IsNullOrEmpty(associatedExe))
                return;

            // The association is matched case-insensitively by the end of the full executable path
            // returned for the extension.
            if (associatedExe.EndsWith(@"\Inventor.exe", StringComparison.OrdinalIgnoreCase))
            {
                // if it's Inventor, and Inventor is already running, call "open" on the file directly.
                var runningInventors = _processMethod.GetProcessesByName("Inventor");
                // The project switch is added only when no Inventor process is running; otherwise
                // the default shell open is kept.
                if (runningInventors == null || !runningInventors.Any())
                {
                    SetSpecifyInventorProjectInfo(localFileFullPath, ipjFilePath, associatedExe, ref processInfoFileName, ref processInfoArguments);
                }
            }
            else if (associatedExe.EndsWith(@"\InvRO.exe", StringComparison.OrdinalIgnoreCase))
            {
                // if it's Inventor Readonly, and it's already running, call "open" on the file directly.
                var runningInventorReadOnlys = _processMethod.GetProcessesByName("InvRO");
                if (runningInventorReadOnlys == null || !runningInventorReadOnlys.Any())
                {
                    SetSpecifyInventorProjectInfo(localFileFullPath, ipjFilePath, associatedExe, ref processInfoFileName, ref processInfoArguments);
                }
            }
            else if (associatedExe.EndsWith(@"\InventorView.exe", StringComparison.OrdinalIgnoreCase))
            {
                // if it's viewer mode, launch InventorView.exe directly with appropriate command line switches.
                processInfoFileName = associatedExe;
                // Example: project C:\p\a.ipj and file C:\w\b.ipt give /IPJ:"C:\p\a.ipj"
                // "C:\w\b.ipt". The viewer is launched this way whether or not an instance is
                // already running.
                processInfoArguments = string.Format(CultureInfo.InvariantCulture, "/IPJ:\"{0}\" \"{1}\"", ipjFilePath, localFileFullPath);
            }
        }

        public void OpenAppHandlerUri(string appHandlerUri)
        {
            try
            {
                var startInfo = new ProcessStartInfo
                {
                    FileName = appHandlerUri,
                    UseShellExecute = true,
                };

                // The URI goes to the shell, which launches whatever handler is registered for its
                // scheme; failures are logged but not reported to the caller.
                var process = _processMethod.Start(startInfo);
                if (process == null)
                {
                    _logger?.Log(
                        LogType.Warning,
                        new[] { KeyValuePairUtils.CreateStringPair("AppHandlerUri", appHandlerUri) },
                        "Received a null process what starting {AppHandlerUri}", appHandlerUri);
                }
                else
                {
                    ProcessWindowManager.BringProcessWindowToFront(process);
                }
            }
            catch (Win32Exception ex)
            {
                _logger?.Log(LogType.Error, ex, "Failed to open app handler url {AppHandlerUri}", appHandlerUri);
            }
        }

        [SuppressMessage("Style", "IDE0060", Justification = "Debug")]
        internal static void SetSpecifyInventorProjectInfo(string localFileFullPath, string ipjFilePath, string associatedExe, ref string processInfoFileName, ref string processInfoArguments)
        {
            processInfoFileName = associatedExe;
            // Example: project C:\p\a.ipj and file C:\w\b.ipt give /pf"C:\p\a.ipj" "C:\w\b.ipt",
            // with no space after /pf, and the associated executable becomes the file to start.
            processInfoArguments = string.Format(CultureInfo.InvariantCulture, @"/pf""{0}"" ""{1}""", ipjFilePath, localFileFullPath);
        }
    }
}
