namespace JALVIREX.Logger.Logging
{
    /// <summary>
    /// Receives each message the rolling log writes.
    /// </summary>
    public interface IRollingLogNotifications
    {
        bool IsLoggingEnabled { get; }

        /// <summary>
        /// True to be called on the logging thread; false to be called from the writer queue.
        /// </summary>
        bool NotifyInline { get; }

        void OnMessageLogged(LogMessage loggedMessage);
    }
}
