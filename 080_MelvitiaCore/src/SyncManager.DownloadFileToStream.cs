using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Interfaces;
using ExecutionContext = Melvitia.Common.Contracts.FileSystem.Common.ExecutionContext;

namespace Melvitia.Core
{
    internal sealed partial class SyncManager
    {
        /// <summary>
        /// The download behind opening a file on the drive: when isFileOpen is set the opening counts
        /// as activity in the file's sync folder, then the content is streamed out.
        /// </summary>
        public Task DownloadFileToStreamAsync(ExecutionContext executionContext, FilePath filePath, FileSystemId fileSystemId, Stream outputStream, bool isFileOpen, CancellationToken ct)
        {
            if (isFileOpen)
            {
                OnFileOpened(filePath);
            }

            return DownloadAsync(executionContext, filePath, fileSystemId, outputStream, ct);
        }
    }
}
