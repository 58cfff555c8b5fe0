/*
 * Defines a serializable exception with no state of its own; every constructor forwards straight
 * to Exception, and serialization round-trips only the base fields.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Melvitia.Server.Core.Exceptions
{
    [Serializable]
    public class BridgeException : Exception
    {
        public BridgeException() { }

        public BridgeException(string message) : base(message) { }

        public BridgeException(string message, Exception innerException) : base(message, innerException) { }

        protected BridgeException(
            SerializationInfo serializationInfo,
            StreamingContext context) : base(serializationInfo, context) { }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Throws ArgumentNullException before the base call, so a null info fails here with
            // the parameter named.
            if (info == null)
                throw new ArgumentNullException("info");

            base.GetObjectData(info, context);
        }
    }
}
