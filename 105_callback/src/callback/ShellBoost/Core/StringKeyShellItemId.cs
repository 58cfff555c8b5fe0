using System;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Encapsulates the identifier of a <see cref="System.String"/> shell item.
    /// </summary>
    public class StringKeyShellItemId : KeyShellItemId
    {
        /// <summary>
        /// Creates a new instance using a specified string.
        /// </summary>
        /// <param name="value">
        /// A string.
        /// </param>
        public StringKeyShellItemId(string value)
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
        public StringKeyShellItemId(byte[] data)
            : base(data)
        {
            // Runs only after the base constructor has received data, so the base class handles a
            // null array before this exception. An empty array passes this check.
            if (data == null)
                throw new ArgumentNullException("data");
        }

        /// <summary>
        /// Gets the string represented by the shell identifier.
        /// </summary>
        public string Value { get { return (string)base.Value; } }
    }
}
