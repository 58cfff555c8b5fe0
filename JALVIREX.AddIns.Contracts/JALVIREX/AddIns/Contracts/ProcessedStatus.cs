namespace JALVIREX.AddIns.Contracts
{
    public enum ProcessedStatus
    {
        NotProcessed,
        ProcessedWithErrors,
        Processed
    }
}
