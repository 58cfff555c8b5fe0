using System;

namespace JALVIREX.Core.Configuration
{
    /// <summary>
    /// A configuration file that could not be read at start-up; start-up goes on with a warning.
    /// </summary>
    [Serializable]
    public sealed class ConfigurationInitializationException : Exception
    {
        public ConfigurationInitializationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
