namespace Melvitia.Server.Core
{
    /// <summary>
    /// This is the user's answer from IInteractive.DeletePendingTasksOrContinue.
    /// </summary>
    public enum PendingTasksOption
    {
        DeleteFile,
        StopProcessing,
    }
    
    /// <summary>
    /// Copy file options for the user's potential action when added files to a workspace already have files there
    /// </summary>
    public enum CopyFileOption
    {
        /// <summary>
        /// The explicit values keep Cancel at zero, so a default or uninitialized CopyFileOption
        /// means cancel.
        /// </summary>
        Cancel = 0,
        CopyAllFiles = 1
    }

    /// <summary>
    /// An enumeration over the start types. 
    /// </summary>
    public enum StartType
    {
        /// <summary>
        /// This describes how the server process was launched, as reported by
        /// IHostApplication.StartType.
        /// </summary>
        Manual,
        Auto,
        Installer
    }
}
