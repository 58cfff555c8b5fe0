/*
 * Checks reference-update requests and passes them to `IJalvirex`. `FixReferences` rejects null or
 * empty input, turns the final destination file into its folder and calls `UpdateReferences`.
 * `UpdateReferences` clears the read-only flag and runs the update. It then sets the file's last
 * write time back to its value before the rewrite, and logs and rethrows any exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using static Autodesk.DesktopConnector.DataSources.API.CoreServices.Logging;
using System.IO;
using static Autodesk.DesktopConnector.DataSources.API.DiskConnector.Jalvirex;
using Autodesk.Common.Logging;

namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector
{
    internal class ReferenceService
    {
        private readonly IJalvirex _jalvirexClientProxy;

        public ReferenceService(IJalvirex jalvirexClientProxy)
        {
            if (jalvirexClientProxy == null)
            {
                throw new ArgumentNullException("jalvirexClientProxy");
            }

            _jalvirexClientProxy = jalvirexClientProxy;
        }

        public void FixReferences(FilePath fileToFix, FilePath finalDestinationPath, FilePath inventorProjectFile, IEnumerable<UpdatedReference> updatedReferences)
        {
            if (fileToFix == null)
            {
                throw new ArgumentNullException("fileToFix");
            }

            if (finalDestinationPath == null)
            {
                throw new ArgumentNullException("finalDestinationPath");
            }

            if (updatedReferences == null)
            {
                throw new ArgumentNullException("updatedReferences");
            }

            if (!updatedReferences.Any())
            {
                throw new ArgumentOutOfRangeException("updatedReferences", "No references were specified to be fixed");
            }


            // The update root is the destination's parent folder; for example, `C:\x\y\a.dwg`
            // gives `C:\x\y`.
            var destinationPath = new FileInfo(finalDestinationPath).Directory.FullName;
            var inventorProjectFilePath = inventorProjectFile == null ? null : inventorProjectFile.Value;
            UpdateReferences(fileToFix, destinationPath, inventorProjectFilePath, updatedReferences);
        }

        public void UpdateReferences(string filePath, string destinationPath, string inventorProjectFile, IEnumerable<UpdatedReference> updatedReferences)
        {
            try
            {
                // Unlike `FixReferences`, an empty path or null updates return quietly; an empty
                // list still reaches the proxy, which returns early.
                if (string.IsNullOrEmpty(filePath))
                {
                    return;
                }

                if (updatedReferences == null)
                {
                    return;
                }

                var fInfo = new FileInfo(filePath);
                var originalWriteTime = fInfo.LastWriteTime;
                // The flag is cleared so the service can rewrite the file; it is not set back
                // afterwards, so the file stays writable.
                if (fInfo.IsReadOnly)
                {
                    fInfo.IsReadOnly = false;
                }

                _jalvirexClientProxy.UpdateFileReferences(filePath, destinationPath, inventorProjectFile, updatedReferences);
                // A new `FileInfo` is used after the rewrite, and the write time saved before it
                // is restored so the update does not change the file's timestamp.
                var updifo = new FileInfo(filePath);
                updifo.IsReadOnly = false;
                updifo.LastWriteTime = originalWriteTime;
            }
            catch (Exception ex)
            {
                // The error is logged with the file path and then rethrown with `throw;`, which
                // keeps the original stack trace.
                Logger?.Log(LogType.Error, null, null, ex, "Error updating references for {FileName}", filePath);
                throw;
            }
        }
    }
}
