/*
 * Declares five serializable exception types that carry no data beyond Exception's own. Each
 * offers the parameterless, message and message-plus-inner constructors, plus the protected
 * deserializing one, all forwarding to the base. Every type derives from Exception directly, so
 * catching one of them never catches another.
 */
using Melvitia.Common.Contracts.Interfaces;
using System;
using System.Runtime.Serialization;

namespace Melvitia.Server.Core.Exceptions
{
    [Serializable]
    public class MelvitiaCoreException : Exception
    {
        public MelvitiaCoreException()
        {
        }

        public MelvitiaCoreException(string message) : base(message)
        {
        }

        public MelvitiaCoreException(string message, Exception inner) : base(message, inner)
        {
        }

        /// <summary>
        /// Deserializing constructor: restores the message, inner exception and other base fields
        /// from info, which the type needs in order to cross a serialization boundary as itself.
        /// </summary>
        protected MelvitiaCoreException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable]
    public class DuplicateDriveException : Exception
    {
        public DuplicateDriveException()
        {
        }

        public DuplicateDriveException(string message) : base(message)
        {
        }

        public DuplicateDriveException(string message, Exception inner) : base(message, inner)
        {
        }

        protected DuplicateDriveException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    [Serializable]
    public class DuplicateWorkspaceException : Exception
    {
        public DuplicateWorkspaceException()
        {
        }

        public DuplicateWorkspaceException(string message) : base(message)
        {
        }

        public DuplicateWorkspaceException(string message, Exception inner) : base(message, inner)
        {
        }

        protected DuplicateWorkspaceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Same shape as the other types, but it also overrides GetObjectData; since it adds no fields,
    /// the override only guards info and delegates.
    /// </summary>
    [Serializable]
    public class InvalidPropertyNameException : Exception
    {
        public InvalidPropertyNameException() { }

        public InvalidPropertyNameException(string message) : base(message) { }

        public InvalidPropertyNameException(string message, Exception inner) : base(message, inner) { }

        protected InvalidPropertyNameException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Rejects a null info, using nameof so the reported parameter name follows any rename.
            if (info == null)
                throw new ArgumentNullException(nameof(info));

            base.GetObjectData(info, context);
        }
    }

    /// <summary>
    /// Carries only a message and an optional inner exception; like the rest, it is not a
    /// MelvitiaCoreException, so handlers for that type don't see it.
    /// </summary>
    [Serializable]
    public class MissingBridgeConfigurationException : Exception
    {
        public MissingBridgeConfigurationException() { }

        public MissingBridgeConfigurationException(string message) : base(message) { }

        public MissingBridgeConfigurationException(string message, Exception inner) : base(message, inner) { }

        protected MissingBridgeConfigurationException(
            SerializationInfo info,
            StreamingContext context) : base(info, context) { }
    }
}
