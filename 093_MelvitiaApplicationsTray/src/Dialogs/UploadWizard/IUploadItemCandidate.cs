/*
 * Writable upload candidate that adds a settable reference status and inclusion flag to the
 * read-only view.
 */
namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    internal interface IUploadItemCandidate : IReadOnlyUploadItemCandidate
    {
        ReferenceStatus ReferenceStatus { get; set; }
        bool IsIncluded { get; set; }
    }
}
