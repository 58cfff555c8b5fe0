using System;

namespace JALVIREX.Core.Common
{
    /// <summary>
    /// Reported for a provider whose support for the file type is disabled in its configuration.
    /// </summary>
    [Serializable]
    public sealed class SupportCfgDisabledException : Exception
    {
        public SupportCfgDisabledException()
        {
        }
    }
}
