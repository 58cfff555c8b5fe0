namespace Melvitia.Server.Core.Exceptions
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// The class is an Exception to throw when there is some error while communicating with external
    ///  data source.
    /// <remarks>
    /// In general any method that is part of the flow to communicate with data source and could have any unexpected
    /// error should throw this type of exception. ex(Connection Lost, Non Sufficient Permission, Data Source Corruption, etc...)
    /// </remarks>
    /// </summary>
    [Serializable]
    public class ProviderException : Exception
    {
        /// <summary>
        /// These four names key both the serialized fields and the entries that Data exposes, so
        /// renaming one breaks deserializing of exceptions written with the old name.
        /// </summary>
        private const string providerIdSerializeName = "ProviderId";
        private const string providerNameSerializeName = "ProviderName";
        private const string isAuthenticationSerializeName = "IsAuthenticationError";
        private const string userCancelledAuthenticationName = "UserCancelledAuthentication";

        /// <summary>
        /// Built on first read of Data and kept afterwards, so later changes to the properties or
        /// to the inner exception's data are not reflected.
        /// </summary>
        private Dictionary<object, object> _data;

        /// <summary>
        /// Gets or sets the name of the provider..
        /// </summary>
        /// <value>
        /// The name of the provider.
        /// </value>
        public string ProviderName { get; set; }

        /// <summary>
        /// Gets or sets the provider identifier.
        /// </summary>
        /// <value>
        /// The provider identifier.
        /// </value>
        public Guid ProviderId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the exception is due to an authentication error. (Incorrect username and password for example).
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is an authentication error; otherwise, <c>false</c>.
        /// </value>
        public bool IsAuthenticationError { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether user is cancelled authentication or not.
        /// </summary>
        public bool UserCancelledAuthentication { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderException"/> class.
        /// </summary>
        public ProviderException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public ProviderException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public ProviderException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderException"/> class.
        /// </summary>
        protected ProviderException(SerializationInfo serializationInfo, StreamingContext context)
            : base(serializationInfo, context)
        {
            // Every field is read unconditionally, so a payload lacking any of the four names
            // makes deserialization throw; GetObjectData always writes all four.
            ProviderId = (Guid)serializationInfo.GetValue(providerIdSerializeName, typeof(Guid));
            ProviderName = serializationInfo.GetString(providerNameSerializeName);
            IsAuthenticationError = serializationInfo.GetBoolean(isAuthenticationSerializeName);
            UserCancelledAuthentication = serializationInfo.GetBoolean(userCancelledAuthenticationName);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderException"/> class.
        /// </summary>
        /// <param name="providerId">The provider id.</param>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="message">The message.</param>
        /// <param name="isAuthenticationError">if set to <c>true</c> [is authentication error].</param>
        /// <param name="userCancelledAuthentication">Flag indicating whether user was asked for authentication and canceled it</param>
        public ProviderException(Guid providerId, string providerName, string message, bool isAuthenticationError, bool userCancelledAuthentication)
            : this(providerId, providerName, message, isAuthenticationError, userCancelledAuthentication, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderException"/> class.
        /// </summary>
        /// <param name="providerId">The provider id.</param>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="isAuthenticationError">if set to <c>true</c> [is authentication error].</param>
        /// <param name="userCancelledAuthentication">Flag indicating whether user was asked for authentication and canceled it</param>
        /// <param name="innerException">The inner exception.</param>
        public ProviderException(Guid providerId, string providerName, bool isAuthenticationError, bool userCancelledAuthentication, Exception innerException)
            : this(providerId, providerName, null, isAuthenticationError, userCancelledAuthentication, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderException"/> class.
        /// </summary>
        /// <param name="providerId">The provider id.</param>
        /// <param name="providerName">Name of the provider.</param>
        /// <param name="message">The message.</param>
        /// <param name="isAuthenticationError">if set to <c>true</c> [is authentication error].</param>
        /// <param name="userCancelledAuthentication">Flag indicating whether user was asked for authentication and canceled it</param>
        /// <param name="innerException">The inner exception.</param>
        public ProviderException(Guid providerId, string providerName, string message, bool isAuthenticationError, bool userCancelledAuthentication, Exception innerException)
            : this(message, innerException)
        {
            // Assigned after the base constructor runs, so Message and InnerException are already
            // set when these are stored.
            ProviderId = providerId;
            ProviderName = providerName;
            IsAuthenticationError = isAuthenticationError;
            UserCancelledAuthentication = userCancelledAuthentication;
        }

        /// <summary>
        /// When overridden in a derived class, returns a collection of key/value pairs that provide additional user-defined information about the exception.
        /// </summary>
        /// <value></value>
        /// <returns>
        /// An object that implements the <see cref="T:System.Collections.IDictionary"></see> interface and contains a collection of user-defined key/value pairs. The default is an empty collection.
        /// </returns>
        public override IDictionary Data
        {
            get
            {
                // Lazily merges the inner exception's data with this exception's own fields on the
                // first access only.
                if (_data == null)
                {
                    _data = new Dictionary<object, object>();
                    if (InnerException != null)
                    {
                        // Inner entries are copied first so that the provider fields written below
                        // win on a key clash.
                        foreach (DictionaryEntry item in InnerException.Data)
                        {
                            _data[item.Key] = item.Value;
                        }
                    }

                    _data[providerIdSerializeName] = ProviderId;
                    _data[providerNameSerializeName] = ProviderName;
                    _data[isAuthenticationSerializeName] = IsAuthenticationError;
                    _data[userCancelledAuthenticationName] = UserCancelledAuthentication;
                    // Any "FailureInfo" entry, whether inherited from the inner exception or not,
                    // is always stripped from the exposed data.
                    _data.Remove("FailureInfo");
                }

                return _data;
            }
        }

        /// <summary>
        /// When overridden in a derived class, sets the <see cref="System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">
        /// info
        /// </exception>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base GetObjectData also rejects a null info, but checking here avoids writing
            // custom fields into nothing.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue(providerIdSerializeName, ProviderId);
            info.AddValue(providerNameSerializeName, ProviderName);
            info.AddValue(isAuthenticationSerializeName, IsAuthenticationError);
            info.AddValue(userCancelledAuthenticationName, UserCancelledAuthentication);
            
            // Custom values are added before the base data; both land in the same
            // SerializationInfo, so order does not matter for reading back.
            base.GetObjectData(info, context);
        }
    }
}
