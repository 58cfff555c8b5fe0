using System;
using System.AddIn.Hosting;
using System.Runtime.Serialization;

namespace Melvitia.AddIns.Host.Maf.Exceptions
{

    /// <summary>
    /// An exception to be thrown when there's a problem loading a Data Source Connector
    /// </summary>
    [Serializable]
    public class AddInLoadException : Exception
    {
        /// <summary>
        /// Always defer to AddInName and AddInId if available.
        /// </summary>
        const string SerilaizationAddInName = "AddInName";
        /// <summary>
        /// These keys must stay stable, because serialized data written with them is read back by
        /// the serialization constructor.
        /// </summary>
        const string SerilaizationAddInId = "AddInId";

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInLoadException"/> class.
        /// </summary>
        public AddInLoadException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInLoadException"/> class.
        /// </summary>
        /// <param name="message"> The message. </param>
        public AddInLoadException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInLoadException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public AddInLoadException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInLoadException"/> class.
        /// </summary>
        /// <param name="token"><see cref="AddInToken"/></param>
        public AddInLoadException(AddInToken token) : this(token.Name, token.AssemblyName.ToString(), null, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInLoadException"/> class.
        /// </summary>
        /// <param name="token"><see cref="AddInToken"/></param>
        /// <param name="message">The message.</param>
        public AddInLoadException(AddInToken token, string message) : this(token.Name, token.AssemblyName.ToString(), message, null) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInLoadException"/> class.
        /// </summary>
        /// <param name="token"><see cref="AddInToken"/></param>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner exception.</param>
        public AddInLoadException(AddInToken token, string message, Exception inner) : this(token.Name, token.AssemblyName.ToString(), message, inner) { }

        /// <summary>
        /// A null message becomes empty, so an exception built from a token always has a non-null
        /// message.
        /// </summary>
        private AddInLoadException(string addInName, string assembly, string message, Exception inner) : base(message ?? string.Empty, inner)
        {
            AddInName = addInName;
            Assembly = assembly;
        }

        /// <summary>
        /// Initializes a new AddInLoadException with the specified AddIn information
        /// </summary>
        /// <param name="addInName">AddInName</param>
        /// <param name="assembly">AssemblyName</param>
        /// <param name="message">Optional Message</param>
        /// <param name="inner">Inner Exception</param>
        internal static AddInLoadException CreateForTestPurposesOnly(string addInName, string assembly, string message = null, Exception inner = null) => new AddInLoadException(addInName, assembly, message, inner);

        /// <summary>
        /// Gets an AddInName if available.
        /// </summary>
        public string AddInName { get; }

        /// <summary>
        /// Gets AssemblyName if available.
        /// </summary>
        public string Assembly { get; }

        /// <summary>
        /// Gets the unique identifier of the AddIn.
        /// </summary>
        public Guid AddInId { get; }

        /// <inheritdoc/>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only AddInName and AddInId are written; Assembly is not serialized and will be null
            // after deserialization.
            base.GetObjectData(info, context);

            info.AddValue(SerilaizationAddInName, AddInName);
            info.AddValue(SerilaizationAddInId, AddInId);
        }

        /// <summary>
        /// This constructor for serialization.
        /// </summary>
        /// <param name="info">Serialization'ed object.</param>
        /// <param name="context">Streaming context.</param>
        protected AddInLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // If info is null the base constructor has already run; the extra fields keep their
            // defaults.
            if (info is null)
            {
                return;
            }

            // The constructor that reads these keys must match the ones written in GetObjectData.
            AddInId = (Guid)info.GetValue(SerilaizationAddInId, typeof(Guid));
            AddInName = info.GetString(SerilaizationAddInName);
        }
    }
}
