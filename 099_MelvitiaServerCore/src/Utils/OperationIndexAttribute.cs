using System;


namespace Melvitia.Server.Core.Utils
{
    /// <summary>
    /// Specifies the index of a service operation.</summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class OperationIndexAttribute : Attribute
    {
        /// <summary>
        /// Hidden so an index must always be supplied.
        /// </summary>
        private OperationIndexAttribute()
        {}

        /// <summary>
        /// Initializes a new instance of the <see cref="Melvitia.Server.Core.Utils.OperationIndexAttribute"/> class.</summary>
        /// <param name="index">The index (must be unique within, but not between, service contract interface(s)).</param>
        public OperationIndexAttribute(int index)
        {
            // Not range checked here; negative values are rejected when the service host indexes
            // its operations.
            Index = index;
        }

        /// <summary>
        /// Gets the index (must be unique within, but not between, service contract interface(s)).
        /// </summary>
        public int Index { get; private set; }
    }
}
