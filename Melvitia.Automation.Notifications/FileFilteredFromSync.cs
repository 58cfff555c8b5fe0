using Autodesk.Common.IO;
using MediatR;

namespace Melvitia.Automation.Notifications
{
    /// <summary>A local file was kept out of sync by the sync filter.</summary>
    public sealed class FileFilteredFromSync : INotification
    {
        public FileFilteredFromSync(FilePath filePath)
        {
            FilePath = filePath;
        }

        public FilePath FilePath { get; }
    }
}
