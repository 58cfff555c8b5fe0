namespace JALVIREX.Logger.Logging
{
    /// <summary>
    /// Kind of one logged message; the configuration's LogMessageTypes holds one flag per kind.
    /// </summary>
    public enum LogMessageType
    {
        Trace,
        Standard,
        Custom,
        CustomBegin,
        CustomEnd
    }
}
