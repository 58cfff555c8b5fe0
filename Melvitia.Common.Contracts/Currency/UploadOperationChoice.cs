namespace Melvitia.Common.Contracts.Currency;

public enum UploadOperationChoice
{
    CopyFilesDoNotIncludeReferences,
    CopyFilesAndIncludeReferences,
    Cancel,
    UploadWizard,
    UploadSelectionOnly,
    UploadFileWithReferences,
}
