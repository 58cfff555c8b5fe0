namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>An analytic of files opened or saved from a host application; one operation id pairs its events.</summary>
public class OpenOrSaveAnalyticsDto
{
    public OpenOrSaveAnalyticsDto(AnalyticsDto analytics, int fileCount, bool isSave, string operationId)
    {
        Analytics = analytics;
        FileCount = fileCount;
        IsSave = isSave;
        OperationId = operationId;
    }

    public AnalyticsDto Analytics { get; }

    public int FileCount { get; }

    public bool IsSave { get; }

    public string OperationId { get; }
}
