namespace Melvitia.Common.Contracts.Currency;

public enum UploadOperationChoice
{
    CopyFilesDoNotIncludeReferences,
    CopyFilesAndIncludeReferences,
    Cancel,
    // The tray's drop prompt answers the wizard (upload with references) and the selection only, which the drop
    // facilitator carries out as the copy with and without references, and the upload wizard's analytics count
    // as an upload with references: one value each.
    UploadWizard = CopyFilesAndIncludeReferences,
    UploadSelectionOnly = CopyFilesDoNotIncludeReferences,
    UploadFileWithReferences = CopyFilesAndIncludeReferences,
}
