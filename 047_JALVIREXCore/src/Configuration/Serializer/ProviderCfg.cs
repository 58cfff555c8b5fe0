using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Core.Configuration.Serializer
{
    /// <summary>
    /// Configuration of a JALVIREX add-in.
    /// </summary>
    [Serializable]
    public class ProviderCfg
    {
        /// <summary>
        /// Parameterless Constructor that will never be called.
        /// </summary>
        public ProviderCfg() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderCfg" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="enable">The enable.</param>
        /// <param name="instances">The instances.</param>
        /// <param name="processes">The processes.</param>
        /// <param name="loadOnDemand">if set to <c>true</c> [load on demand].</param>
        /// <param name="showAboutInfo">if set to <c>true</c> [show about info].</param>
        /// <param name="unloadAfterMinutesOfInactive">if set to <c>true</c> [unload after minutes of inactivity].</param>
        /// <param name="references">The references.</param>
        /// <param name="fileProperties">The file properties.</param>
        /// <param name="props">The props.</param>
        public ProviderCfg(Guid uniqueId,
                           string name, 
                           EnabledStatus enable,
                           int instances,
                           ProcessesType processes,
                           bool loadOnDemand,
                           bool showAboutInfo,
                           int unloadAfterMinutesOfInactive,
                           ReferencesCfg references,
                           FilePropertiesCfg fileProperties,
                           List<ProviderPropertyCfg> props)
             : base()
        {
            // The arguments are copied in without checks. Lists and nested configuration objects
            // are stored by reference, so later changes made by the caller show through this
            // instance.
            this.UniqueId = uniqueId;
            this.DisplayName = name;
            this.Enabled = enable;
            this.Instances = instances;
            this.Processes = processes;
            this.LoadOnDemand = loadOnDemand;
            this.ShowAboutInfo = showAboutInfo;
            // The minutes value is stored unchecked, so zero or negative counts pass through
            // unchanged.
            this.UnloadAfterMinutesOfInactivity = unloadAfterMinutesOfInactive;
            this.References = references;
            this.FileProperties = fileProperties;
            // props may be null. Properties is then null, not an empty list.
            this.Properties = props;
        }

        /// <summary>
        /// Gets or sets the unique id.
        /// </summary>
        /// <value>
        /// The unique id.
        /// </value>
        public Guid UniqueId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        public String DisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the enabled.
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
        /// Gets or sets the instances.
        /// </summary>
        /// <value>
        /// The instances.
        /// </value>
        public int Instances
        {
            // This is a bare int with no range check. The IntegerCfg-typed Instances of the
            // Currencies ProviderCfg carries the limits.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the processes.
        /// </summary>
        /// <value>
        /// The processes.
        /// </value>
        public ProcessesType Processes
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [load on demand].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [load on demand]; otherwise, <c>false</c>.
        /// </value>
        public bool LoadOnDemand
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show about info].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show about info]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowAboutInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the unload after minutes of inactivity.
        /// </summary>
        /// <value>
        /// The unload after minutes of inactivity.
        /// </value>
        public int UnloadAfterMinutesOfInactivity
        {
            // Same as Instances: a bare int with none of the minimum and maximum rules of the
            // IntegerCfg counterpart.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the references.
        /// </summary>
        /// <value>
        /// The references.
        /// </value>
        public ReferencesCfg References
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the file properties.
        /// </summary>
        /// <value>
        /// The file properties.
        /// </value>
        public FilePropertiesCfg FileProperties
        {
            // The nested configuration objects have public setters and may be null after loading.
            // Readers should check before dereferencing.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the properties.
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
}
