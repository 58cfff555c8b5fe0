using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Core.Configuration.Serializer
{
    /// <summary>
    /// Handles the stored configuration settings
    /// </summary>
    [Serializable]
    public class ConfigurationSettings
    {
        /// <summary>
        /// Gets or sets the configurations of the providers
        /// </summary>
        /// <value>
        /// The provider configurations.
        /// </value>
        public List<ProviderCfg> ProviderConfigurations
        {
            // No initializer, so the list stays null until a caller or the stored data assigns it.
            // Readers must handle null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the core properties.
        /// </summary>
        /// <value>
        /// The core properties.
        /// </value>
        public List<ProviderPropertyCfg> CoreProperties 
        { 
            // Same null-until-assigned rule as ProviderConfigurations.
            get; 
            set; 
        }
    }
}
