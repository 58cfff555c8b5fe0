using System;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// Provides data for the <see cref="ClassFactory.CreateInstance" /> event.
    /// </summary>
    public class ClassFactoryCreateInstanceEventArg<T> : EventArgs
    {
        /// <summary>
        /// Intialize a new instance of the <see cref="ClassFactoryCreateInstanceEventArg{T}" /> class.
        /// </summary>
        public ClassFactoryCreateInstanceEventArg(Guid riid)
        {
            // The interface id is fixed at creation. Instance stays default until a handler sets
            // it.
            InterfaceId = riid;
        }

        /// <summary>
        /// Gets the requested interface identifier.
        /// </summary>
        public Guid InterfaceId { get; }

        /// <summary>
        /// Gets or sets the created instance.
        /// </summary>
        public T Instance { get; set; }
    }
}
