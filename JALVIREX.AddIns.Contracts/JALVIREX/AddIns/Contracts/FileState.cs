namespace JALVIREX.AddIns.Contracts
{
    public enum FileState
    {
        NotProcessed,
        Updated,
        Failed,
        NoUpdateNeeded
    }
}
