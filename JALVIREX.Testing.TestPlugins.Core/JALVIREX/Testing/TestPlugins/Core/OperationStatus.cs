namespace JALVIREX.Testing.TestPlugins.Core
{
    /// <summary>
    /// The progress of a plugin operation as reported to its host. The host shows progress on
    /// Started and hides it on Completed; Starting and Finished are the same states.
    /// </summary>
    public enum OperationStatus
    {
        Started,
        Completed,
        Starting = Started,
        Finished = Completed
    }
}
