using System;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Encapsulates the identifier of a <see cref="System.UInt64"/> shell item.
    /// </summary>
    public class UInt64KeyShellItemId : KeyShellItemId
    {
        /// <summary>
        /// Creates a new instance using a specified name.
        /// </summary>
        /// <param name="value">
        /// A 64-bit unsigned integer.
        /// </param>
        public UInt64KeyShellItemId(long value)
            : base(value)
        {
        }

        /// <summary>
        /// Creates a new shell item identifier from a sequence of bytes.
        /// </summary>
        /// <param name="data">
        /// The sequence of bytes to use to create the item.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="data"/> is null.
        /// </exception>
        public UInt64KeyShellItemId(byte[] data)
            : base(data)
        {
            // Runs only after the base constructor has received data, so the base class handles a
            // null array before this exception. An empty array passes this check.
            if (data == null)
                throw new ArgumentNullException("data");
        }

        /// <summary>
        /// Gets the 64-bit unsigned integer represented by the shell identifier.
        /// </summary>
        public ulong Value { get { return base.Value is long ? unchecked((ulong)(long)base.Value) : (ulong)base.Value; } }
    }
}
