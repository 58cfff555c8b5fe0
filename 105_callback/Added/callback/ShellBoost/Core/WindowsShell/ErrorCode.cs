namespace callback.ShellBoost.Core.WindowsShell
{
    /// <summary>
    /// COM result codes that event handlers hand back.
    /// </summary>
    public static class ErrorCode
    {
        public const int S_OK = 0;
        public const int S_FALSE = 1;
        public const int E_NOTIMPL = unchecked((int)0x80004001);
        public const int E_NOINTERFACE = unchecked((int)0x80004002);
        public const int E_FAIL = unchecked((int)0x80004005);
        public const int E_ACCESSDENIED = unchecked((int)0x80070005);
        public const int E_INVALIDARG = unchecked((int)0x80070057);
    }
}
