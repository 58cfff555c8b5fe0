using System;

namespace JALVIREX.Core.Common
{
    /// <summary>
    /// Reported when no enabled provider takes the file.
    /// </summary>
    [Serializable]
    public sealed class NoAvailableProviderException : Exception
    {
        public NoAvailableProviderException()
        {
        }
    }
}
