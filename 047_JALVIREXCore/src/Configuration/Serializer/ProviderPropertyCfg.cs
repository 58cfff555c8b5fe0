using System;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Core.Configuration.Serializer
{
    /// <summary>
    /// Properties of a JALVIREX add-in.
    /// </summary>
    [Serializable]
    public class ProviderPropertyCfg
    {
        /// <summary>
        /// Parameterless Constructor that will never be called.
        /// </summary>
        public ProviderPropertyCfg() : base()
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderPropertyCfg" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="id">The id.</param>
        /// <param name="value">The value.</param>
        public ProviderPropertyCfg(String name, Guid id, String value)
        {
            // All three values are stored unchecked. This stored form carries no data type or
            // read-only flag, so Value is a plain string that is never refused here.
            this.Name = name;
            this.Id = id;
            this.Value = value;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public String Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public Guid Id
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public String Value
        {
            // Any string, including null, is accepted.
            get;
            set;
        }
    }
}
