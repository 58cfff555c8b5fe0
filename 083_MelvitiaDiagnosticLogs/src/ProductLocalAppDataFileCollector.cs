using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Melvitia.Common.Utilities.FileCollector;

namespace Melvitia.DiagnosticLogs
{
    /// <summary>
    /// Implements a FileCollector that collects the Local App Data Autodesk folder files
    /// that are present in the following User's path
    /// => %USERPROFILE%\AppData\Local\Autodesk
    /// </summary>
    internal sealed class ProductLocalAppDataFileCollector : IFileCollector
    {
        private readonly IFileCollector _collector;
        private readonly string _diagnosticFolder;

        public ProductLocalAppDataFileCollector()
        {
            var localAppData = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "Autodesk");
            // A missing Autodesk folder yields no subdirectories; a folder matching two patterns
            // is collected twice.
            var subDirs = GetSubDirectories(
                path: localAppData,
                subDirSearchPatterns: new[]
                {
                    @"Desktop Connector",
                    @"DesktopConnector*",
                    @"Web Services",
                    @"Identity Services",
                    @"CER"
                });

            // The process list is written into the source tree, so it is picked up when Desktop
            // Connector is collected.
            _diagnosticFolder = Path.Combine(localAppData, @"Desktop Connector", "Diagnostics");
            
            var collectors = subDirs.Select(d => CreateFileCollectorWithMatchingSubDirectory(d)).ToList();

            // NOTE: This is not the root level folder as we have multiple connectors
            // IF we want Root folder we need to go to one folder up
            _collector = new FileCollectors(collectors).ToSubdirectory("Autodesk");
        }

        private static IEnumerable<string> GetSubDirectories(string path, params string[] subDirSearchPatterns)
        {
            IEnumerable<string> fileDirs = Enumerable.Empty<string>();
            if (!Directory.Exists(path))
            {
                return fileDirs;
            }
            foreach (string subDirPattern in subDirSearchPatterns)
            {
                var matchingFileDirs = Directory.GetDirectories(path, subDirPattern);
                fileDirs = fileDirs.Concat(matchingFileDirs);
            }
            return fileDirs;
        }

        // Creates a file collector at the fullPath, creating a subdirectory with the same
        // name as the last path segment (directory or filename) in fullPath, and copies
        // files from it into the parent subdirectory in the destination
        //
        // e.g.
        //      collect from 'C:\Users\User1\AppData\Local\Autodesk\Desktop Connector' =>
        //      <destinationDirectory>\Desktop Connector
        private static IFileCollector CreateFileCollectorWithMatchingSubDirectory(string path)
        {
            var dirName = (new DirectoryInfo(path)).Name;
            return new FolderFileCollector(path).ToSubdirectory(dirName);
        }

        public void CollectTo(string directoryFullPath)
        {
            // Must run before collection so that ProcessList.txt exists when the folder is copied.
            GenerateListOfRunningProcesses();
            _collector.CollectTo(directoryFullPath);
        }

        private void GenerateListOfRunningProcesses()
        {
            try
            {
                // Get all running processes
                var processes = Process.GetProcesses()
                    .Select(p => p.ProcessName)
                    .OrderBy(p => p)
                    .ToList();

                Directory.CreateDirectory(_diagnosticFolder);
                const string keyValueFile = "ProcessList.txt";
                string fullFilePath = Path.Combine(_diagnosticFolder, keyValueFile);
                File.WriteAllLines(fullFilePath, processes);
            }
            catch (Exception)
            {
                // Swallow exceptions
            }
        }
    }
}
