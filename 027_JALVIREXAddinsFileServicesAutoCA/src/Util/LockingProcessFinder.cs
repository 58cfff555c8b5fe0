/*
 * Logs, as warnings, the processes that hold a given file open, so a failed file operation can be
 * traced to the program using the file. LogProcessesUsingFile first checks that the file exists
 * and logs a plain message otherwise. It then asks RestartManager for the processes and writes one
 * warning per process, with its name, path and ID attached as properties. Any exception in that
 * loop is logged together with the file path instead of being thrown to the caller.
 */
using JALVIREX.Common.Utils;
using JALVIREX.Providers.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace JALVIREX.Addins.FileServices.AutoCAD.Util
{
    public sealed class LockingProcessFinder : ILockingProcessFinder
    {
        private readonly ILogging _logging;

        public LockingProcessFinder(ILogging logging)
        {
            _logging = logging ?? throw new ArgumentNullException(nameof(logging));
        }

        /// <summary>
        /// Returns false and logs a message when the file is missing, so no process lookup is
        /// attempted for it.
        /// </summary>
        private bool FileExists(string filePath)
        {
            if (!File.Exists(filePath))
            {
                _logging.LogMessage($"Trying to check non-existent file {filePath} in PostFileOpConditionChecker",
                                              memberName: nameof(FileExists));
                return false;
            }
            return true;
        }

        public void LogProcessesUsingFile(string filePath)
        {
            if (FileExists(filePath))
            {
                try
                {
                    // An exception from this call, or from handling any one process, ends the
                    // loop, so processes after the failing one are not logged.
                    foreach (Process process in RestartManager.GetProcessesUsingFile(filePath))
                    {
                        // Reading MainModule can throw for a process this one may not inspect,
                        // such as one running with higher rights. That exception lands in the
                        // catch below.
                        var parameters = new Dictionary<string, object>
                        {
                            {
                                "File", filePath
                            },
                            {
                                "ProcessName",
                                process.ProcessName
                            },
                            {
                                "ProcessPath",
                                process.MainModule.FileName
                            },
                            {
                                "ProcessId",
                                process.Id
                            }
                        };
                        _logging.LogWarning($"The file {filePath} is currently in-use by {process.ProcessName} (PID {process.Id})",
                            memberName: nameof(LogProcessesUsingFile),
                            properties: parameters);
                    }
                }
                catch (Exception e)
                {
                    // The exception is swallowed after logging, so callers never see a failure
                    // from this method.
                    var parameters = new Dictionary<string, object>
                    {
                        {"Message", $"Error logging process using {filePath} after UpdateReferences" },
                        {"File", filePath }
                    };
                    _logging.LogException(e,
                        properties: parameters, memberName: nameof(LogProcessesUsingFile));
                }
            }
        }

    }
}
