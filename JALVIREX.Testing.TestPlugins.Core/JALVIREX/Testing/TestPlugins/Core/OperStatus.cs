namespace JALVIREX.Testing.TestPlugins.Core
{
    /// <summary>
    /// The state of an operation requested through IOperListener.
    /// </summary>
    public enum OperStatus
    {
        Processing,
        Completed
    }
}
