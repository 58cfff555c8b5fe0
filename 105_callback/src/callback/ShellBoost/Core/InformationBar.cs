/*
 * Holds the GUID and message of an information bar as overridable properties.
 */
using System;

namespace callback.ShellBoost.Core
{
    public class InformationBar
    {
        public InformationBar()
        {}

        public virtual Guid Guid { get; set; }

        public virtual string Message { get; set; }

        /// <summary>
        /// Read-only variant. Its constructor fills the values through the base setters, and its
        /// own setters throw NotSupportedException, so the values are fixed after construction.
        /// </summary>
        internal class RoInformationBar : InformationBar
        {
            public RoInformationBar(Guid guid, string message)
            {
                base.Guid = guid;
                base.Message = message;
            }

            public override Guid Guid
            {
                get => base.Guid;
                set => throw new NotSupportedException();
            }

            public override string Message
            {
                get => base.Message;
                set => throw new NotSupportedException();
            }
        }
    }
}
