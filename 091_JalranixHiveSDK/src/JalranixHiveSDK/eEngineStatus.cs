namespace JalranixHiveSDK
{
    /// <summary>
    /// Engine value as the native SDK reports it; the code only casts and passes it on.
    /// </summary>
    public enum eEngineStatus
    {
    }
}
