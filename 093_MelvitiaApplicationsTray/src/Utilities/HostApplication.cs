/*
 * Describes the running tray process to the host-application interface and leaves a marker file
 * for it in a local app-data folder. The constructor takes the updater ring from settings, the
 * version info from the executing assembly and the start type from the configuration. It then
 * deletes earlier marker files that match the naming pattern and writes a new one. The new file's
 * name encodes process id, a one-letter ring code, product version and bitness. Failures in either
 * file step are logged and never thrown.
 */
using Autodesk.Extensions;
using Melvitia.Server.Core;
using Melvitia.Server.Core.Utils;
using Melvitia.Common.Utilities;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using static System.FormattableString;

namespace Melvitia.Applications.Tray.Utilities
{
    internal sealed class HostApplication : IHostApplication
    {
        private static string HOST_APP_PLUS_OS_SHORTNAME = "DCW";
        /// <summary>
        /// Environment variables in this path are expanded once, when the type initializes.
        /// </summary>
        private static string HOST_APP_LOCAL_APP_DATA_FOLDER = Environment.ExpandEnvironmentVariables(@"%LocalAppData%\Autodesk\Desktop Connector");

        public HostApplication(IHostApplicationConfiguration configuration)
        {
            Check.IsNotNull(configuration, nameof(configuration));

            Ring = TrayConfigurationSettings.UpdaterRingName;

            //we choose to use the Tray wpf and dotnet assemblies as the 'host exe stand ins' that determine certain conditions
            VersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            StartType = configuration.StartType;

            // This runs last because the file name is built from Ring and VersionInfo, which must
            // already be set.
            OutputAsFileName();
        }

        /// <inheritdoc />
        public string Ring
        {
            get;
        }

        /// <inheritdoc />
        public FileVersionInfo VersionInfo
        {
            get;
        }

        /// <inheritdoc />
        public StartType StartType
        {
            get;
        }

        private void OutputAsFileName(bool removeExisting = true)
        {
            //REMOVE FILES CODE
            if (removeExisting)
            {
                //select files that start with HOST_APP_PLUS_OS_SHORTNAME and end with "*.txt"
                //delete the found files
                try
                {
                    // The pattern matches every marker file with this prefix, whatever process
                    // wrote it. If the folder does not exist, GetFiles throws and the catch below
                    // logs it.
                    var tray1FoundFiles = Directory.GetFiles(HOST_APP_LOCAL_APP_DATA_FOLDER, HOST_APP_PLUS_OS_SHORTNAME + "_*.txt");
                    if (tray1FoundFiles != null && tray1FoundFiles.Any())
                    {
                        foreach (var tray1File in tray1FoundFiles)
                        {
                            File.Delete(tray1File);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Melvitia.Server.Core.Utils.Logging.Logger?.Log(Autodesk.Common.Logging.LogType.Error, Tags.Configuration, null, ex, "Failure to cleanup Host App info file");
                }
            }

            //ADD NEW FILE CODE
            {
                try
                {
                    var processId = Process.GetCurrentProcess().Id;
                    var processIdEncoded = processId.ToString(CultureInfo.InvariantCulture);

                    // Whitespace becomes '.', so only an empty ring stays blank and takes the
                    // fallback below. For example, " " becomes "." and then yields ".".
                    var workingRing = ConvertToValidRequestIdString(Ring);
                    if (string.IsNullOrWhiteSpace(workingRing))
                    {
                        workingRing = "O";
                        if (VersionInfo.ProductVersion.Equals("0.0.0.1", StringComparison.OrdinalIgnoreCase))
                        {
                            //default!
                            workingRing = "D";
                        } else if (VersionInfo.ProductVersion.StartsWith("0.0.0.", StringComparison.OrdinalIgnoreCase))
                        {
                            //canary
                            workingRing = "C";
                        }
                    } else
                    {
                        //get first letter!
                        workingRing = workingRing.Substring(0, 1);
                    }

                    var workingProductVersion = ConvertToValidRequestIdString(VersionInfo.ProductVersion);
                    var bitness = ConvertToValidRequestIdString(Environment.Is64BitProcess ? "64" : "86");
                    string workingFileStem = string.Format(CultureInfo.CurrentCulture, "{0}_{1}_{2}_{3}_{4}.txt", HOST_APP_PLUS_OS_SHORTNAME, processIdEncoded, workingRing, workingProductVersion, bitness);
                    string workingFileName = Path.Combine(HOST_APP_LOCAL_APP_DATA_FOLDER, workingFileStem);
                    // An existing file with the same name is left untouched. Its content is a
                    // fixed placeholder, so the name alone carries the data.
                    if (!File.Exists(workingFileName))
                    {
                        File.WriteAllText(workingFileName, "host app info file");
                    }
                }
                catch (Exception ex)
                {
                    Melvitia.Server.Core.Utils.Logging.Logger?.Log(Autodesk.Common.Logging.LogType.Error, Tags.Configuration, null, ex, "Failure to write Host App info file");
                }
            }
        }

        private static string ConvertToValidRequestIdString(string word)
        {
            var j = 0;
            // Each character maps to one output character, so the result always has the input's
            // length.
            var characters = new char[word.Length];
            foreach (var x in word)
            {
                if (char.IsLetterOrDigit(x) || x == '.')
                {
                    characters[j] = x;
                }
                else
                {
                    // Any character other than a letter, digit or '.' becomes '.', so "1.2-beta"
                    // becomes "1.2.beta".
                    characters[j] = '.';
                }
                j++;
            }

            return new string(characters);
        }
    }
}
