using Autodesk.Common.IO;
using MediatR;

namespace Melvitia.Automation.Notifications
{
    /// <summary>A file's content was freed from the disk (it stays as a placeholder).</summary>
    public sealed class FileDehydrated : INotification
    {
        public FileDehydrated(FilePath filePath)
        {
            FilePath = filePath;
        }

        public FilePath FilePath { get; }
    }
}
