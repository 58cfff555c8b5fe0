using System;

namespace Melvitia.AddIns.Host.Maf {

    /// <summary>
    /// Defines an exception indicating an <see cref="AddInProcess"/>-related error.
    /// </summary>
    public sealed class AddInException : Exception {

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInException"/> class.
        /// </summary>
        public AddInException() : this(string.Empty) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInException"/> class with the specified message.
        /// </summary>
        public AddInException(string message) : base(message) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddInException"/> class with the specified message and inner exception.
        /// </summary>
        public AddInException(string message, Exception innerException) : base(message, innerException) {
        }

    }

}
