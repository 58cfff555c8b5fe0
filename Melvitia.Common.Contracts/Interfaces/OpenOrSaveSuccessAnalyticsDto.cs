namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>The end of an open or save: the operation and the counts of its command.</summary>
public class OpenOrSaveSuccessAnalyticsDto
{
    public OpenOrSaveSuccessAnalyticsDto(OpenOrSaveAnalyticsDto operation, int totalFiles, int updatedFiles, int skippedFiles, int failures, int levels, long bytesToTransfer)
    {
        Operation = operation;
        TotalFiles = totalFiles;
        UpdatedFiles = updatedFiles;
        SkippedFiles = skippedFiles;
        Failures = failures;
        Levels = levels;
        BytesToTransfer = bytesToTransfer;
    }

    public OpenOrSaveAnalyticsDto Operation { get; }

    public int TotalFiles { get; }

    public int UpdatedFiles { get; }

    public int SkippedFiles { get; }

    public int Failures { get; }

    public int Levels { get; }

    public long BytesToTransfer { get; }
}
