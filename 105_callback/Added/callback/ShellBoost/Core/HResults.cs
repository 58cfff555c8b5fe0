namespace callback.ShellBoost.Core
{
    /// <summary>COM result codes handed back by event handlers.</summary>
    internal static class HResults
    {
        public const int S_OK = 0;
        public const int S_FALSE = 1;
        public const int E_NOTIMPL = unchecked((int)0x80004001);
        public const int E_FAIL = unchecked((int)0x80004005);
    }
}
