namespace JALVIREX.Testing.TestPlugins.Core
{
    /// <summary>
    /// An operation status with the text to show while it lasts.
    /// </summary>
    public class OperationStatusInfo
    {
        public OperationStatus Status { get; set; }

        public string StatusMessage { get; set; }
    }
}
