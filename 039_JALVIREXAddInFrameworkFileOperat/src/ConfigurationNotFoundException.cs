/*
 * A sealed application exception that reports a missing configuration. Its parameterless form uses
 * the resource message text.
 */
using System;
using System.Runtime.Serialization;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
    [Serializable]
    public sealed class ConfigurationNotFoundException : ApplicationException
    {
        internal static readonly string MessageText = Resource.ConfigurationNotFoundException;

        /// <summary>
        /// Uses MessageText, which is read from resources once, when the type is first used.
        /// </summary>
        public ConfigurationNotFoundException()
            : this(MessageText)
        { }

        public ConfigurationNotFoundException(string message)
            : base(message)
        { }

        /// <summary>
        /// Private is enough here because the class is sealed; the formatter finds this constructor
        /// by reflection when it deserializes.
        /// </summary>
        private ConfigurationNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        public ConfigurationNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
