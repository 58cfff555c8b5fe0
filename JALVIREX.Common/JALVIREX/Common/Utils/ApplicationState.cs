namespace JALVIREX.Common.Utils
{
    /// <summary>
    /// State shared by the whole process: the id of the running instance, which names its
    /// configuration and log folders.
    /// </summary>
    public sealed class ApplicationState
    {
        private ApplicationState()
        {
        }

        public static ApplicationState Instance { get; } = new ApplicationState();

        public string JALVIREXInstanceId { get; set; }
    }
}
