/*
 * Copies one folder per connector name from an Inventor folder under the user's Documents
 * directory. Each folder goes into a destination subdirectory named after its connector. The
 * collectors are built once in the constructor and combined, so CollectTo only forwards the path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melvitia.Common.Utilities.FileCollector;

namespace Melvitia.DiagnosticLogs
{
    /// <summary>
    /// Implements a FileCollector that collects the Inventor Project Root Folder Files
    /// that are present in the Documents folder.
    /// </summary>
    internal sealed class ProductInventorProjectFileCollector : IFileCollector
    {
        private readonly IFileCollector _collector;

        public ProductInventorProjectFileCollector(params string[] connectorNames)
        {
            // An empty name list throws ArgumentException; a null array makes Any throw
            // ArgumentNullException.
            if (!connectorNames.Any())
                throw new ArgumentException("Need at least 1 connector specified", nameof(connectorNames));

            var collectors = new List<IFileCollector>();
            var docPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            const string inventorSubDir = "Inventor";
            foreach (var connector in connectorNames)
            {
                // For the connector Drive, the source is Documents\Inventor\Drive and the files
                // land in a Drive subdirectory.
                var connectorCollector = new FolderFileCollector(Path.Combine(docPath, inventorSubDir, connector))
                    .ToSubdirectory(connector);
                collectors.Add(connectorCollector);
            }

            _collector = new FileCollectors(collectors);
        }

        public void CollectTo(string directoryFullPath) => _collector.CollectTo(directoryFullPath);
    }
}
