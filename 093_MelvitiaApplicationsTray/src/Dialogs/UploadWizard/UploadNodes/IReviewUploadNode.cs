/*
 * Review-step upload node that also carries the FileSystemMapping it represents.
 */
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard.UploadNodes
{
    internal interface IReviewUploadNode : IUploadNode
    {
        FileSystemMapping PathMapping { get; }
    }
}
