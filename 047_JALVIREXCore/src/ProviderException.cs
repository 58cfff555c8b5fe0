/*
 * Exception for provider failures that also records the provider's id, display name and the
 * failing service type's name, and keeps them across serialization.
 */
using JALVIREX.Core.Internal;
using System;
using System.Runtime.Serialization;

namespace JALVIREX.Core
{
    [Serializable]
    public class ProviderException : Exception
    {
        /// <summary>
        /// Keys shared by GetObjectData and the serialization constructor; renaming one breaks
        /// reading back data written with the other.
        /// </summary>
        private const string providerIdSerializeName = "ProviderId";
        private const string providerNameSerializeName = "ProviderName";
        private const string serviceTypeSerializeName = "ServiceType";

        #region Public Properties
        public string ProviderName { get; private set; }

        public Guid ProviderId { get; private set; }

        public string ServiceType { get; private set; }
        #endregion

        public ProviderException()
        {
        }

        public ProviderException(string message) : base(message)
        {
        }

        public ProviderException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Reads the three values back under the same keys; GetValue and GetString throw
        /// SerializationException if a key is missing.
        /// </summary>
        protected ProviderException(SerializationInfo serializationInfo, StreamingContext context) : base(serializationInfo, context)
        {
            this.ProviderId = (Guid)serializationInfo.GetValue(providerIdSerializeName, typeof(Guid));
            this.ProviderName = serializationInfo.GetString(providerNameSerializeName);
            this.ServiceType = serializationInfo.GetString(serviceTypeSerializeName);
        }

        /// <summary>
        /// Takes the id and display name from the provider and only the short Type.Name of the
        /// service type, for example "IFileReferenceService", without its namespace.
        /// </summary>
        internal ProviderException(FileOperationProvider fileOperationsProvider, Type fileServiceType, string message, Exception innerException) : base(message, innerException)
        {
            ProviderId = fileOperationsProvider.ProviderId;
            ProviderName = fileOperationsProvider.DisplayName;
            ServiceType = fileServiceType.Name;
        }

        /// <summary>
        /// Adds the three custom values before the base call stores the standard exception data.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue(providerIdSerializeName, ProviderId);
            info.AddValue(providerNameSerializeName, ProviderName);
            info.AddValue(serviceTypeSerializeName, ServiceType);

            base.GetObjectData(info, context);
        }
    }
}
