namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// This is used as provider own output parameter. It is mentioned as additional information that the provider send to the host
    /// and that are not part of the defined return values. <see cref="ProviderProperty"/> for more information.
    /// </summary>
    [Serializable]
    public struct ProviderPropertyResult
    {
        /// <summary>
        /// Constructor that is adding a property result. This can be used by other services support update
        /// for example, to use a output parameter or constraints
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="isGlobal">if set to <c>true</c> [is global].</param>
        /// <param name="status">The Trace event type value that can be information, warning or error.</param>
        /// <param name="statusMessage">The status msg.</param>
        public ProviderPropertyResult(string name, string value, bool isGlobal, TraceEventType? status = null, string statusMessage = null)
            :this()
        {
            // Status is left null by default, meaning no status is reported.
            this.Name = name;
            this.Value = value;
            this.IsGlobal = isGlobal;
            this.Status = status;
            // A null message becomes an empty string, so StatusMessage is never null after this
            // constructor.
            this.StatusMessage = statusMessage ?? string.Empty;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Value
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the value that indicates that the value should be used for every file.
        /// </summary>
        public bool IsGlobal
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the status of the operation on the file.
        /// It is used to inform the host about the status of file specific properies e.g. retrieved values, Updated Values.
        /// E.g. every time the GetFileProperties is called and if the value is not correct the status propertises
        /// status should be edited and in the status message type a information for example "Text language property nonMapped"
        /// See <seealso cref="TraceEventType"/>. Can be null
        /// </summary>
        public TraceEventType? Status
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a message to the global <see cref="Status"/>. Can be empty but not null.
        /// </summary>
        public string StatusMessage
        {
            get;
            private set;
        }

        /// <summary>
        /// <see cref="Object.Equals(object)"/>
        /// </summary>
        /// <remarks>
        /// Equals compares the <see cref="Name"/> and the <see cref="Value"/> and see if it corresponds.
        /// </remarks>
        public override bool Equals(object obj)
        {
            if (!(obj is ProviderPropertyResult))
            {
                return false;
            }
            ProviderPropertyResult prop = (ProviderPropertyResult)obj;
            // Only Name and Value decide equality; IsGlobal and Status are ignored.
            return string.Equals(this.Name, prop.Name) && string.Equals(this.Value, prop.Value);
        }

        /// <summary>
        /// <see cref="Object.op_Equality(object,object)"/>
        /// </summary>
        public static bool operator ==(ProviderPropertyResult item1, ProviderPropertyResult item2)
        {
            return item1.Equals(item2);
        }

        /// <summary>
        /// Not equals. <see cref="Equals(object)"/> for details.
        /// </summary>
        public static bool operator !=(ProviderPropertyResult item1, ProviderPropertyResult item2)
        {
            return !item1.Equals(item2);
        }

        /// <summary>
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        public override int GetHashCode()
        {
            // Hashes the same fields as Equals; a null Name or Value counts as zero.
            return (this.Value == null ? 0 : this.Value.GetHashCode()) + (this.Name == null ? 0 : this.Name.GetHashCode());
        }
    }
}
