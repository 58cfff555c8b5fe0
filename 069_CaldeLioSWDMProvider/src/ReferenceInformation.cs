using System;

namespace CaldeLio.SWDMProvider
{
	/// <summary>
	/// Holds one reference read from a configuration: its path with its suppressed and virtual
	/// flags.
	/// </summary>
	public class ReferenceInformation
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ReferenceInformation" /> class.
		/// </summary>
		/// <param name="reference">The reference.</param>
		/// <param name="isSuppressed">if set to <c>true</c> [is suppressed].</param>
		/// <param name="isVirtual">if set to <c>true</c> [is virtual].</param>
      /// <exception cref="System.ArgumentException">reference</exception>
		public ReferenceInformation(string reference, bool isSuppressed,
			bool isVirtual)
		{
			Init(reference, isSuppressed, isVirtual);
		}

        /// <summary>
        /// Gets the reference.
        /// </summary>
        /// <value>
        /// The reference.
        /// </value>
		public string Reference { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is suppressed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is suppressed; otherwise, <c>false</c>.
        /// </value>
		public bool IsSuppressed { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is virtual.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is virtual; otherwise, <c>false</c>.
        /// </value>
		public bool IsVirtual { get; private set; }

        /// <summary>
        /// Initializes the specified reference.
        /// </summary>
        /// <param name="reference">The reference.</param>
        /// <param name="isSuppressed">if set to <c>true</c> [is suppressed].</param>
        /// <param name="isVirtual">if set to <c>true</c> [is virtual].</param>
        /// <exception cref="System.ArgumentException">reference;reference</exception>
        private void Init(string reference, bool isSuppressed,
            bool isVirtual)
        {
            // Same rule as ExternalReference: a reference must be a non-empty string, or an
            // ArgumentException is thrown.
            if (String.IsNullOrEmpty(reference))
            {
                throw new System.ArgumentException("reference");
            }

            this.Reference = reference;
            this.IsSuppressed = isSuppressed;
            this.IsVirtual = isVirtual;
        }
    }
}
