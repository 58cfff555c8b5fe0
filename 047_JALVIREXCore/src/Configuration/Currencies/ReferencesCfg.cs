using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Core.Contracts;

namespace JALVIREX.Core.Configuration.Currencies
{
    /// <summary>
    /// This is the CfgBase parts plus the filtered extensions. The constructor takes threadSafe
    /// after priority, unlike CfgBase, and reorders them for the base call.
    /// </summary>
    public class ReferencesCfg : CfgBase, IReferencesCfg
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReferencesCfg" /> class.
        /// </summary>
        /// <param name="enabled">The enabled.</param>
        /// <param name="cacheEnabled">if set to <c>true</c> [cache enabled].</param>
        /// <param name="supported">The supported.</param>
        /// <param name="unsupported">The unsupported.</param>
        /// <param name="filtered">The filtered.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="threadSafe">if set to <c>true</c> [thread safe].</param>
        /// <param name="props">The props.</param>
        public ReferencesCfg(EnabledStatusCfg enabled,
                             BoolCfg cacheEnabled,
                             StringsCfg supported,
                             StringsCfg unsupported,
                             StringsCfg filtered,
                             IntegerCfg priority,
                             BoolCfg threadSafe,
                             IEnumerable<ProviderPropertyCfg> props)
             : base(enabled, cacheEnabled, threadSafe, supported, unsupported, priority, props)
        {
            // filtered is stored as given and may be null.
            this.FilteredExtensions = filtered;
        }

        /// <summary>
        /// Gets the filtered extensions.
        /// </summary>
        /// <value>
        /// The filtered extensions.
        /// </value>
        public StringsCfg FilteredExtensions
        {
            get;
        }

        /// <summary>
        /// The explicit member returns the same StringsCfg through IStringsCfg, so the public
        /// property keeps its concrete type.
        /// </summary>
        IStringsCfg IReferencesCfg.FilteredExtensions { get => this.FilteredExtensions; }
    }
}
