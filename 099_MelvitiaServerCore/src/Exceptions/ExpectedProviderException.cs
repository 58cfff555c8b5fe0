/*
 * Wraps an inner exception as a provider exception whose error source, code, analytics message and
 * auto-retry flag are read from the inner exception's Data dictionary. Retry, interval and
 * severity start at their defaults. When the inner exception carries both a source and a code,
 * those values are copied out and also exposed as string pairs in CustomProperties. Setting
 * ErrorAllowAutoRetry keeps Retry in step, and serialization writes source, code and the flag
 * ahead of the base fields.
 */
using Melvitia.Common.Contracts.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Melvitia.Server.Core.Exceptions
{
    [Serializable]
    public class ExpectedProviderException : ProviderException, IExpectedException
    {
        /// <summary>
        /// Data keys looked up on the inner exception; the source and code keys together mark an
        /// exception as expected.
        /// </summary>
        internal const string SourceKey = "ExpectedException.Source";
        internal const string CodeKey = "ExpectedException.Code";
        internal const string AnalyticsKey = "ExpectedException.AnalyticsMessage";
        private const string AllowAutoRetryKey = "ExpectedException.AllowAutoRetry";

        /// <summary>
        /// Backing field for ErrorAllowAutoRetry; it starts true, matching the initial Retry of
        /// RetryBasedOnSpecificity.
        /// </summary>
        private bool _allowAutoRetry = true;

        public ExpectedProviderException(
            Guid providerId,
            string providerName,
            Exception innerException,
            string customMessage) : base(providerId, providerName, customMessage, false, false, innerException)
        {
            this.Retry = RetryOption.RetryBasedOnSpecificity;
            this.RetryInterval = RetryInterval.Default;
            this.SeverityLevel = SeverityLevel.Default;

            // Make sure the source and error code are required
            if (innerException != null && IsExpectedException(innerException))
            {
                // IsExpectedException has already confirmed that both keys exist, but a non-string
                // value still yields null through the as cast.
                this.ErrorSource = innerException.Data[SourceKey] as string;
                this.ErrorCode = innerException.Data[CodeKey] as string;

                if (innerException.Data.Contains(AnalyticsKey))
                {
                    this.AnalyticsMessage = innerException.Data[AnalyticsKey] as string;
                }

                if (innerException.Data.Contains(AllowAutoRetryKey))
                {
                    // Only a boxed bool is accepted; a string such as "false" or any other type
                    // gives null, and the flag stays true.
                    bool? val = innerException.Data[AllowAutoRetryKey] as bool?;
                    if (val.HasValue)
                    {
                        // Goes through the property setter, so Retry switches to DoNotRetry when
                        // the value is false.
                        this.ErrorAllowAutoRetry = val.Value;
                    }
                }

                this.HelpLink = innerException.HelpLink;

                // Add the source, code, and analytics messages as customproperties
                var customProperties = new List<KeyValuePair<string, string>>(3)
                {
                    new KeyValuePair<string, string>(SourceKey, ErrorSource),
                    new KeyValuePair<string, string>(CodeKey, ErrorCode),
                    new KeyValuePair<string, string>(AllowAutoRetryKey, ErrorAllowAutoRetry.ToString(CultureInfo.InvariantCulture))
                };

                // The analytics pair is added only when present. With source, code and analytics
                // all set, CustomProperties holds four pairs, otherwise three, and the flag is
                // rendered as "True" or "False".
                if (this.AnalyticsMessage != null)
                {
                    customProperties.Add(new KeyValuePair<string, string>(AnalyticsKey, this.AnalyticsMessage));
                }

                this.CustomProperties = customProperties;
            }
        }
        /// <summary>
        /// Stays null when the inner exception is null or lacks the source and code keys.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> CustomProperties { get; protected set; }

        protected ExpectedProviderException(
            SerializationInfo serializationInfo,
            StreamingContext context) : base(serializationInfo, context)
        {
            // GetString throws SerializationException when a key is absent, so info must hold what
            // this type's GetObjectData wrote; CustomProperties restarts empty rather than null.
            this.ErrorSource = serializationInfo.GetString(SourceKey);
            this.ErrorCode = serializationInfo.GetString(CodeKey);
            this.CustomProperties = Array.Empty<KeyValuePair<string, string>>();
        }

        public string ErrorSource { get; set; }

        public string ErrorCode { get; set; }

        public string AnalyticsMessage { get; set; }

        public bool ErrorAllowAutoRetry
        {
            get
            {
                return this._allowAutoRetry;
            }
            set
            {
                this._allowAutoRetry = value;
                // Keeps Retry derived from the flag: true restores RetryBasedOnSpecificity and
                // false forces DoNotRetry.
                this.Retry = value ? RetryOption.RetryBasedOnSpecificity : RetryOption.DoNotRetry;
            }
        }

        public RetryOption Retry { get; private set; }
        public RetryInterval RetryInterval { get; }
        public SeverityLevel SeverityLevel { get; } 


        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue(SourceKey, ErrorSource);
            info.AddValue(CodeKey, ErrorCode);
            info.AddValue(AllowAutoRetryKey, ErrorAllowAutoRetry);

            base.GetObjectData(info, context);
        }

        internal static bool IsExpectedException(Exception exception)
        {
            return exception.Data != null && exception.Data.Contains(SourceKey) && exception.Data.Contains(CodeKey);
        }
    }
}
