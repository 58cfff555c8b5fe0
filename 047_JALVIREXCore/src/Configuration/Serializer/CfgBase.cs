using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Core.Configuration.Serializer
{
    /// <summary>
    /// Base class for all configurations.
    /// </summary>
    [Serializable]
    public class CfgBase
    {
        /// <summary>
        /// Parameterless Constructor that will never be called.
        /// </summary>
        public CfgBase() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CfgBase" /> class.
        /// </summary>
        /// <param name="enabled">The enabled.</param>
        /// <param name="cacheEnabled">if set to <c>true</c> [cache enabled].</param>
        /// <param name="threadSafe">if set to <c>true</c> [thread safe].</param>
        /// <param name="priority">The priority.</param>
        /// <param name="props">The props.</param>
        public CfgBase(EnabledStatus enabled,
                       bool cacheEnabled,
                       bool threadSafe,
                       int priority,
                       List<ProviderPropertyCfg> props)
            : base()
        {
            // The parameters arrive as enabled, cacheEnabled, threadSafe, priority, props.
            // Positional callers must pass threadSafe third and priority fourth, whatever order
            // the assignments below use.
            this.Enabled = enabled;
            this.CacheEnabled = cacheEnabled;
            this.Priority = priority;
            this.ThreadSafe = threadSafe;
            // props is stored by reference and may be null.
            this.Properties = props;
        }

        /// <summary>
        /// Gets the enabled.
        /// </summary>
        /// <value>
        /// The enabled.
        /// </value>
        public EnabledStatus Enabled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether [cache enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [cache enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool CacheEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <value>
        /// The priority.
        /// </value>
        public int Priority
        {
            get;
            set;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is thread safe.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is thread safe; otherwise, <c>false</c>.
        /// </value>
        public bool ThreadSafe
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>
        /// The properties.
        /// </value>
        public List<ProviderPropertyCfg> Properties
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Configuration for updating the references of files.
    /// </summary>
    [Serializable]
    public class ReferencesCfg : CfgBase
    {
        /// <summary>
        /// Parameterless Constructor that will never be called.
        /// </summary>
        public ReferencesCfg() : base()
        {
        }

        /// <summary>
        /// This constructor takes priority before threadSafe, the reverse of CfgBase, and swaps
        /// them back for the base call. Positional arguments therefore differ between the two
        /// types.
        /// </summary>
        public ReferencesCfg(EnabledStatus enabled,
                             bool cacheEnabled,
                             int priority,
                             bool threadSafe,
                             List<string> filteredExt,
                             List<ProviderPropertyCfg> props)
             : base(enabled, cacheEnabled, threadSafe, priority, props)
        {
            // filteredExt is stored by reference and may be null.
            this.FilteredExtensions = filteredExt;

        }

        /// <summary>
        /// Gets the filtered extensions.
        /// </summary>
        /// <value>
        /// The filtered extensions.
        /// </value>
        public List<string> FilteredExtensions
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Configuration for the extraction of file properties.
    /// </summary>
    [Serializable]
    public class FilePropertiesCfg : CfgBase
    {
        /// <summary>
        /// Parameterless Constructor that will never be called.
        /// </summary>
        public FilePropertiesCfg() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FilePropertiesCfg" /> class.
        /// </summary>
        /// <param name="enabled">The enabled.</param>
        /// <param name="cacheEnabled">if set to <c>true</c> [cache enabled].</param>
        /// <param name="threadSafe">if set to <c>true</c> [thread safe].</param>
        /// <param name="priority">The priority.</param>
        /// <param name="supportCustomConfiguration"></param>
        /// <param name="props">The props.</param>
        public FilePropertiesCfg(EnabledStatus enabled,
                                 bool cacheEnabled,
                                 bool threadSafe,
                                 int priority,
                                 bool supportCustomConfiguration,
                                 List<ProviderPropertyCfg> props)
             : base(enabled, cacheEnabled, threadSafe, priority, props)
        {
            // Follows the CfgBase parameter order, with threadSafe before priority, unlike
            // ReferencesCfg.
            this.SupportCustomConfiguration = supportCustomConfiguration;
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not the provider supports custom configuration.
        /// </summary>
        /// <value>
        /// <c>true</c> if custom configuration is supported; otherwise, <c>false</c>.
        /// </value>
        public bool SupportCustomConfiguration
        {
            get;
            set;
        }
    }
}
