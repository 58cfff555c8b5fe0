/*
 * After a file operation, inspects the target file and writes diagnostic entries to the rolling
 * log: whether the file is read-only and which processes hold it open. Each check runs only when
 * its appSettings flag equals "true" in any casing and the file exists. Exceptions inside a check
 * are caught and logged as errors, so callers never see them. For a holding process named
 * AddInProcess, it also searches the configured directories for a matching PID file and logs that
 * file's contents.
 */
using JALVIREX.Common.Utils;
using JALVIREX.Logger;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace JALVIREX.Core.Utils
{
    /// <summary>
    /// Utility to check for conditions after a file operation has been successfully performed.
    /// </summary>
    internal class PostFileOpConditionChecker
    {
        private readonly string _filePath;

        private readonly string _caller;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <param name="caller">Default is the caller of this constructor</param>
        public PostFileOpConditionChecker(string filePath, [CallerMemberName] string caller = null)
        {
            _filePath = filePath;
            // Through CallerMemberName this holds the name of the member that constructed the
            // checker, unless the caller passed a value explicitly. Messages append it to show
            // which operation preceded the check.
            _caller = caller;
        }

        /// <summary>
        /// A missing file is logged as information, and false makes the calling check skip all of
        /// its work.
        /// </summary>
        private bool FileExists()
        {
            if (!File.Exists(_filePath))
            {
                JalvirexRollingLog.Instance.LogInformation($"Trying to check non-existent file {_filePath} in {nameof(PostFileOpConditionChecker)}");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Check for all post operation error conditions and log any found errors.
        /// </summary>
        public void LogAllErrors()
        {
            // The two checks run in this order, and each one tests its own flag and file
            // existence.
            LogProcessesUsingFile();
            LogReadOnlyFlagSetToTrue();
        }

        /// <summary>
        /// Check to see if the file being checked is set to ReadOnly. If it is, log it.
        /// </summary>
        public void LogReadOnlyFlagSetToTrue()
        {
            // Because && short-circuits, the flag is read first, so with the flag off a missing
            // file produces no log entry.
            if (CheckFeatureFlag("CheckForReadonlyErrors") && FileExists())
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(_filePath);
                    if (fileInfo.IsReadOnly)
                    {
                        StringBuilder message = new StringBuilder();
                        message.Append($"The file {_filePath} is currently read-only");
                        // When the caller is null, the " after call to" suffix is left out rather
                        // than printed with an empty name.
                        if (_caller != null)
                        {
                            message.Append($" after call to {_caller}");
                        }


                        JalvirexRollingLog.Instance.LogInformation(message.ToString(), details: null);
                    }
                }
                catch (Exception ex)
                {
                    Dictionary<string, object> details = new Dictionary<string, object>();
                    details.Add("Message", $"Error checking if {_filePath} is readonly");
                    details.Add("File", _filePath);

                    JalvirexRollingLog.Instance.LogError(ex, details);
                }
            }
        }

        /// <summary>
        /// Checks to see if any process is using the file. If there are, log all of them.
        /// </summary>      
        public void LogProcessesUsingFile()
        {
            if (CheckFeatureFlag("CheckForFileInUserErrors") && FileExists())
            {
                try
                {
                    // Any exception thrown while walking this list, including one from reading a
                    // process's details, jumps to the catch below, and the remaining processes are
                    // not logged.
                    IReadOnlyList<Process> processes = RestartManager.GetProcessesUsingFile(_filePath);
                    foreach (Process process in processes)
                    {
                        Dictionary<string, object> details = new Dictionary<string, object>();
                        details.Add("File", _filePath);
                        details.Add("ProcessName", process.ProcessName);
                        details.Add("ProcessPath", process.MainModule.FileName);
                        details.Add("ProcessId", process.Id);

                        JalvirexRollingLog.Instance.LogInformation($"The file {_filePath} is currently in-use by {process.ProcessName} (PID {process.Id}) after {_caller}", details);

                        //Extra logging in case the process using the file is an AddInProcess
                        if (process.ProcessName.Equals("AddInProcess", StringComparison.OrdinalIgnoreCase))
                        {
                            // Null means that no existing directory holds a PID file whose name
                            // carries this process id.
                            FileInfo pidFile = FindPidFile(process.Id);
                            if (pidFile != null)
                            {
                                LogPidFile(process, pidFile);
                            }
                            else
                            {
                                JalvirexRollingLog.Instance.LogInformation($"PID File not found for AddInProcess {process.ProcessName} with PID {process.Id}");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Dictionary<string, object> details = new Dictionary<string, object>();
                    details.Add("Message", $"Error logging process using {_filePath} after UpdateReferences");
                    details.Add("File", _filePath);

                    JalvirexRollingLog.Instance.LogError(ex, details);
                }
            }
        }

        private static bool CheckFeatureFlag(string key)
        {
            string value = ConfigurationManager.AppSettings[key];
            // Only "true" in any casing enables a check; a missing key, an empty value, "1" or
            // "yes" all leave it disabled.
            return !string.IsNullOrEmpty(value) && value.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        private static void LogPidFile(Process process, FileInfo pidFile)
        {
            StringBuilder message = new StringBuilder();
            message.Append($"PID file found for {process.ProcessName} with PID {process.Id} at {pidFile.FullName}:");
            message.Append(Environment.NewLine);
            // The using block disposes the reader and its underlying stream once the whole file
            // has been read into the message.
            using (StreamReader reader = new StreamReader(pidFile.OpenRead()))
            {
                message.Append(reader.ReadToEnd());
            }

            JalvirexRollingLog.Instance.LogInformation(message.ToString());
        }

        private static FileInfo FindPidFile(int searchPid)
        {
            // Directories that do not exist are filtered out, so GetFiles is called only on
            // existing ones.
            foreach (DirectoryInfo dirInfo in GetAddinProcessDirectories().Where(dirInfo => dirInfo.Exists))
            {
                foreach (FileInfo pidFileInfo in dirInfo.GetFiles("AddInProcessId_*.txt"))
                {
                    // Example: "AddInProcessId_1234_x.txt" loses its extension and splits on '_'
                    // into ["AddInProcessId","1234","x"]. That gives three parts, so "1234" is
                    // parsed and compared with searchPid. A two-part name such as
                    // "AddInProcessId_1234" is skipped.
                    string[] pidNameExtension = Path.GetFileNameWithoutExtension(pidFileInfo.FullName).Split('_');
                    if (pidNameExtension.Length >= 3 &&
                        int.Parse(pidNameExtension[1]) == searchPid)
                    {
                        // The first match wins, taking directories in configured order and files
                        // in the order GetFiles returns them.
                        return pidFileInfo;
                    }
                }
            }
            return null;
        }

        private static ICollection<DirectoryInfo> GetAddinProcessDirectories()
        {
            // The setting is a semicolon-separated list of directories, and each entry may contain
            // environment variables.
            string addInProcessIdDirs = ConfigurationManager.AppSettings["AddInProcessIdsDirectories"];

            if (string.IsNullOrEmpty(addInProcessIdDirs))
            {
                // With no setting, the only directory searched is a fixed subfolder under the
                // machine-wide common application data folder.
                string commonAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string addInProcessIdDir = Path.Combine(commonAppDataPath, "Autodesk", "AddInProcessIds");
                return new List<DirectoryInfo>() { new DirectoryInfo(addInProcessIdDir) };

            }
            else
            {
                List<DirectoryInfo> addinProcessDirectoryInfos = new List<DirectoryInfo>();
                // Blank entries are dropped and the rest are expanded. For example,
                // "dirA;;%TEMP%\dirB" yields two directories, with %TEMP% replaced by its value.
                string[] addInProcessIdDirsSplit = addInProcessIdDirs.Split(';').Where(path => !string.IsNullOrWhiteSpace(path)).ToArray();
                foreach (string addInProcessIdDir in addInProcessIdDirsSplit.Select(Environment.ExpandEnvironmentVariables))
                {
                    addinProcessDirectoryInfos.Add(new DirectoryInfo(addInProcessIdDir));
                }
                return addinProcessDirectoryInfos;
            }
        }
    }
}
