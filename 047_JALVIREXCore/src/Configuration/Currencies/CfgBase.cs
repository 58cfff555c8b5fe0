using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Core.Common;
using Resource = JALVIREX.Core.Resource;
using JALVIREX.Core.Contracts;

namespace JALVIREX.Core.Configuration.Currencies
{
    /// <summary>
    /// This is the base class of all configuration types.
    /// </summary>
    public class CfgBase : ICfgBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CfgBase" /> class.
        /// </summary>
        /// <param name="enabled">The enabled flag.</param>
        /// <param name="cacheEnabled">Flag indicating whether or not caching is enabled.</param>
        /// <param name="threadSafe">Flag indicating whether or not this component is thread safe.</param>
        /// <param name="supported">The supported extensions.</param>
        /// <param name="unsupported">The unsupported extensions.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="props">The settings for all custom properties.</param>
        public CfgBase(EnabledStatusCfg enabled,
                       BoolCfg cacheEnabled,
                       BoolCfg threadSafe,
                       StringsCfg supported,
                       StringsCfg unsupported,
                       IntegerCfg priority,
                       IEnumerable<ProviderPropertyCfg> props)
            : base()
        {
            // Every part is stored as given without null checks, so a null part only surfaces when
            // a reader touches it.
            this.Enabled = enabled;
            this.CacheEnabled = cacheEnabled;
            this.ThreadSafe = threadSafe;
            this.SupportedExtensions = supported;
            this.UnsupportedExtensions = unsupported;
            this.Priority = priority;
            this.Properties = props;
        }

        /// <summary>
        /// Gets the enabled flag.
        /// </summary>
        /// <value>Flag indicating whether or not the provider is enabled.</value>
        public EnabledStatusCfg Enabled
        {
            // The getters are get-only, so the wrapper objects cannot be replaced after
            // construction. Their own Value setters can still change the held values unless
            // ReadOnly is set.
            get;
        }

        /// <summary>
        /// Gets the caching enabled flag.
        /// </summary>
        /// <value>Flag indicating whether or not caching is enabled.</value>
        public BoolCfg CacheEnabled
        {
            get;
        }

        /// <summary>
        /// Gets the thread-saftey flag.
        /// </summary>
        /// <value>Flag indicating whether or not this component is thread safe.</value>
        public BoolCfg ThreadSafe
        {
            get;
        }

        /// <summary>
        /// Gets the supported extensions.
        /// </summary>
        /// <value>The supported extensions.</value>
        public StringsCfg SupportedExtensions
        {
            get;
        }

        /// <summary>
        /// Gets the unsupported extensions.
        /// </summary>
        /// <value>The unsupported extensions.</value>
        public StringsCfg UnsupportedExtensions
        {
            get;
        }

        /// <summary>
        /// Gets the priority.
        /// </summary>
        /// <value>The priority.</value>
        public IntegerCfg Priority
        {
            get;
        }

        /// <summary>
        /// Gets the settings for all custom properties.
        /// </summary>
        /// <value>The settings for all custom properties.</value>
        public IEnumerable<ProviderPropertyCfg> Properties
        {
            // If props is a lazy query, every enumeration of Properties runs it again.
            get;
        }

        /// <summary>
        /// Explicit interface members hand out the same objects through their interface types, so
        /// the public properties can keep the concrete types.
        /// </summary>
        IEnabledStatusCfg ICfgBase.Enabled { get => this.Enabled; }
        IBoolCfg ICfgBase.CacheEnabled { get => this.CacheEnabled; }
        IBoolCfg ICfgBase.ThreadSafe { get => this.ThreadSafe; }
        IStringsCfg ICfgBase.SupportedExtensions { get => this.SupportedExtensions; }
        IStringsCfg ICfgBase.UnsupportedExtensions { get => this.UnsupportedExtensions; }
        IIntegerCfg ICfgBase.Priority { get => this.Priority; }
        /// <summary>
        /// This relies on IEnumerable&lt;T&gt; covariance. A sequence of ProviderPropertyCfg is
        /// returned as IEnumerable&lt;IProviderPropertyCfg&gt; without copying.
        /// </summary>
        IEnumerable<IProviderPropertyCfg> ICfgBase.Properties { get => this.Properties; }
    }

    /// <summary>
    /// Configuration class for file property extraction.
    /// </summary>
    public class FilePropertiesCfg : CfgBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FilePropertiesCfg" /> class.
        /// </summary>
        /// <param name="enabled">The enabled flag..</param>
        /// <param name="cacheEnabled">Flag indicating whether or not caching is enabled.</param>
        /// <param name="threadSafe">Flag indicating whether or not this component is thread safe.</param>
        /// <param name="supported">The supported extensions.</param>
        /// <param name="unsupported">The unsupported extensions.</param>
        /// <param name="filePropCustomCfg">The configuration class for the custom settings of the file property extraction part.</param>
        /// <param name="priority">The priority.</param>
        /// <param name="props">The settings for the custom properties.</param>
        public FilePropertiesCfg(EnabledStatusCfg enabled,
                                 BoolCfg cacheEnabled,
                                 BoolCfg threadSafe,
                                 StringsCfg supported,
                                 StringsCfg unsupported,
                                 FilePropertiesCustomCfg filePropCustomCfg,
                                 IntegerCfg priority,
                                 IEnumerable<ProviderPropertyCfg> props)
             : base(enabled, cacheEnabled, threadSafe, supported, unsupported, priority, props)
        {
            this.CustomCfg = filePropCustomCfg;
        }

        /// <summary>
        /// Gets or sets the settings for the custom properties.
        /// </summary>
        /// <value>The settings for the custom properties.</value>
        public FilePropertiesCustomCfg CustomCfg
        {
            // Unlike the get-only parts inherited from CfgBase, this has a public setter, so it
            // can be swapped after construction.
            get;
            set;
        }
    }

    /// <summary>
    /// Custom configuration class for property extraction.
    /// </summary>
    /// <remarks>
    /// This class is a kind of aggregator class which integrates all
    /// custom configuration class for the file properties part of the add-in
    /// in it. So we can add new custom configuration classes without any
    /// additional parameter to the "FilePropertyCfg" class.
    /// </remarks>
    public class FilePropertiesCustomCfg
    {
        public FilePropertiesCustomCfg(BlockPropertyCfg blockPropertyCfg)
        {
            // blockPropertyCfg is stored as given and may be null.
            this.BlockPropertyCfg = blockPropertyCfg;
        }

        /// <summary>
        /// Gets the configuration class for the block parsing.
        /// </summary>
        /// <value>The configuration class for the block parsing.</value>
        public BlockPropertyCfg BlockPropertyCfg
        {
            get;
        }
    }

    /// <summary>
    /// Configuration type for a string collection.
    /// </summary>
    public class StringsCfg : IStringsCfg
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StringsCfg" /> class.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="readOnly"></param>
        /// <param name="default"></param>
        public StringsCfg(List<string> value,
                        bool readOnly,
                        List<string> @default)
        {
            // No checks run. Null lists are accepted for value and default, and the lists are
            // stored by reference, not copied.
            this.ReadOnly = readOnly;
            this.Value = value;
            this.Default = @default;
        }

        /// <summary>
        /// Gets a flag indicating whether or not this value is readonly.
        /// </summary>
        public bool ReadOnly { get; }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public IEnumerable<string> Default { get; }

        /// <summary>
        /// Gets or sets the configured value.
        /// </summary>
        public IEnumerable<string> Value { get; set; }
    }

    /// <summary>
    /// Boolean type for configuration of boolean properties.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Because this type defines the type of a configured properties,
    /// it needs to notify the parsers of the kind of restrictions that will be applied 
    /// to its value, this is done through the use of this type.
    /// Do not confuse this class with the <see cref="BlockPropertyCfg"/> class. That 
    /// one is used by one provider and not by a parser. That's why it's place 
    /// in a different namespace.
    /// </para>
    /// </remarks>
    public class BoolCfg : IBoolCfg
    {
        /// <summary>
        /// Backing field, so the setter can enforce ReadOnly and the option list.
        /// </summary>
        private bool m_value;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="options"></param>
        /// <param name="value"></param>
        /// <param name="readOnly"></param>
        /// <param name="default"></param>
        /// <exception cref="ArgumentException">Thrown when options is null or empty.</exception>
        /// <exception cref="ArgumentException">Thrown when found value is not amongst options.</exception>
        /// <exception cref="ArgumentException">Thrown when found default is not amongst options.</exception>
        public BoolCfg(IEnumerable<bool> options, bool value, bool readOnly, bool @default)
        {
            // Null and empty options raise the same ArgumentException. Count() walks the whole
            // sequence, and one element is enough to pass.
            if (options == null || options.Count() < 1)
            {
                throw new ArgumentException(Resource.CfgTypeEx_OptionsCannotBeEmpty);
            }

            // Value and default are each checked against the options before any field is set. For
            // example, options {true} with value false throws here.
            if (!options.Any(o => o.Equals(value)))
            {
                throw new ArgumentException(Resource.CfgTypeEx_ValueMustBeOneOfTheOptions);
            }

            if (!options.Any(o => o.Equals(@default)))
            {
                throw new ArgumentException(Resource.CfgTypeEx_DefaultMustBeOneOfTheOptions);
            }

            // ToList copies the options, so later changes to the caller's sequence cannot widen or
            // narrow the allowed values.
            this.Options = options.ToList();
            this.ReadOnly = readOnly;
            this.Default = @default;
            this.m_value = value;
        }

        /// <summary>
        /// Gets the options for this type. They are either "true" and "false" or only on of them
        /// into a list.
        /// </summary>
        public IEnumerable<bool> Options { get; }

        /// <summary>
        /// Gets a flag indicating whether or not this value is readonly.
        /// </summary>
        public bool ReadOnly { get; }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public bool Default { get; }

        /// <summary>
        /// Gets or sets the configured value.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown when trying to set value to an ARgument that is not amongst Options.</exception>
        public bool Value
        {
            get
            {
                return this.m_value;
            }
            set
            {
                // The value is stored only when the entry is not read-only and the value is one of
                // the options. On a read-only entry, even the current value throws.
                if(!this.ReadOnly && this.Options.Any(v => v.Equals(value)))
                {
                    m_value = value;
                }
                else
                {
                    throw new ArgumentException(Resource.CfgTypeEx_ValueCannotBeSet);
                }
            }
        }
    }

    /// <summary>
    /// Enabled status type for configuration of the provider enabling.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Because this type defines the type of the configuration of the enable state,
    /// it need to notify the managers of the kind of restrictions that will be applied 
    /// to this state if it's in the configuration. This is done through the 
    /// use of this type.
    /// </para>
    /// </remarks>
    public class EnabledStatusCfg : IEnabledStatusCfg
    {
        private EnabledStatus m_value;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="options"></param>
        /// <param name="value"></param>
        /// <param name="readOnly"></param>
        /// <param name="default"></param>
        /// <exception cref="ArgumentException">Thrown when options is null or empty.</exception>
        /// <exception cref="ArgumentException">Thrown when found value is not amongst options.</exception>
        /// <exception cref="ArgumentException">Thrown when found default is not amongst options.</exception>
        public EnabledStatusCfg(IEnumerable<EnabledStatus> options, EnabledStatus value, bool readOnly, EnabledStatus @default)
        {
            // Same checks as BoolCfg, in this order: null or empty options, then value, then
            // default. The first failure throws.
            if (options == null || options.Count() < 1)
            {
                throw new ArgumentException(Resource.CfgTypeEx_OptionsCannotBeEmpty);
            }

            if (!options.Any(o => o.Equals(value)))
            {
                throw new ArgumentException(Resource.CfgTypeEx_ValueMustBeOneOfTheOptions);
            }

            if (!options.Any(o => o.Equals(@default)))
            {
                throw new ArgumentException(Resource.CfgTypeEx_DefaultMustBeOneOfTheOptions);
            }

            // Options keeps the caller's sequence as given, not a copy as in BoolCfg. The setter
            // enumerates it again on each call and sees any later change.
            this.Options = options;
            this.ReadOnly = readOnly;
            this.Default = @default;
            this.m_value = value;
        }

        /// <summary>
        /// Gets the options for this type. They are either "Enabled", "Disabled" and "NotConfigured" or only one of them
        /// into a list.
        /// </summary>
        public IEnumerable<EnabledStatus> Options { get; }

        /// <summary>
        /// Gets a flag indicating whether or not this value is readonly.
        /// </summary>
        public bool ReadOnly { get; }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public EnabledStatus Default { get; }

        /// <summary>
        /// Gets or sets the configured value.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown when trying to set value to an ARgument that is not amongst Options.</exception>
        public EnabledStatus Value
        {
            get
            {
                return this.m_value;
            }
            set
            {
                // A read-only entry or a value outside the options throws ArgumentException and
                // leaves the stored value unchanged.
                if (!this.ReadOnly && this.Options.Any(v => v.Equals(value)))
                {
                    this.m_value = value;
                }
                else
                {
                    throw new ArgumentException(Resource.CfgTypeEx_ValueCannotBeSet);
                }
            }
        }
    }

    /// <summary>
    /// Integer Type for configuration of integer values.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Because this type defines the type of a configured properties,
    /// it need to notify the parsers of the kind of restrictions that will be applied 
    /// to its value, this is done through the use of this type.
    /// </para>
    /// </remarks>
    public class IntegerCfg : IIntegerCfg
    {
        private int m_value;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="minimum"></param>
        /// <param name="maximum"></param>
        /// <param name="value"></param>
        /// <param name="readOnly"></param>
        /// <param name="default"></param>
        /// <exception cref="ArgumentException">Thrown when minimum is bigger than maximum.</exception>
        /// <exception cref="ArgumentException">Thrown when value is out of range of minimum maximum.</exception>
        /// <exception cref="ArgumentException">Thrown when default is out of range of minimum maximum.</exception>
        public IntegerCfg(int minimum, int maximum, int value, bool readOnly, int @default)
        {
            // The range is inclusive at both ends. Minimum equal to maximum is allowed and pins
            // value and default to that one number.
            if (minimum > maximum)
            {
                throw new ArgumentException(Resource.IntegerCfgEx_MinCannotBiggerThanMax);
            }

            // For example, minimum 1 and maximum 10 accept 1 and 10 but throw for 0 or 11.
            if ( value < minimum || maximum < value)
            {
                throw new ArgumentException(Resource.IntegerCfgEx_ValueMustBeInRange);
            }

            if (@default < minimum || maximum < @default)
            {
                throw new ArgumentException(Resource.IntegerCfgEx_DefaultMustBeInRange);
            }

            this.Minimum = minimum;
            this.Maximum = maximum;
            this.ReadOnly = readOnly;
            this.Default = @default;
            this.m_value = value;
        }

        /// <summary>
        /// Gets the minimum value.
        /// </summary>
        public int Minimum { get; }

        /// <summary>
        /// Gets the maximum value.
        /// </summary>
        public int Maximum { get; }

        /// <summary>
        /// Gets a flag indicating whether or not this value is readonly.
        /// </summary>
        public bool ReadOnly { get; }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public int Default { get; }

        /// <summary>
        /// Gets or sets the configured value.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown when trying to set value outside of min/max range or to a read only configuration.</exception>
        public int Value
        {
            get
            {
                return this.m_value;
            }
            set
            {
                // The setter applies the same inclusive range as the constructor plus the ReadOnly
                // check. Any failure throws and keeps the old value.
                if (this.Minimum <= value && value <= this.Maximum && !this.ReadOnly)
                {
                    this.m_value = value;
                }
                else
                {
                    throw new ArgumentException(Resource.IntegerCfgEx_ValueCannotBeSet);
                }
            }
        }
    }

    /// <summary>
    /// Process Type for configuration of the process type of the provider.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Because this type defines the type of a configured properties the 
    /// <see cref="ProcessesType"/> it need to notify the managers of the kind of 
    /// restrictions that will be applied to this type if it's in the configuration. 
    /// This is done through the use of this type.
    /// </para>
    /// </remarks>
    public class ProcessesTypeCfg
    {
        private ProcessesType m_value;
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="options"></param>
        /// <param name="value"></param>
        /// <param name="readOnly"></param>
        /// <param name="default"></param>
        /// <exception cref="ArgumentException">Thrown when options is null or empty.</exception>
        /// <exception cref="ArgumentException">Thrown when found value is not amongst options.</exception>
        /// <exception cref="ArgumentException">Thrown when found default is not amongst options.</exception>
        public ProcessesTypeCfg(IEnumerable<ProcessesType> options, ProcessesType value, bool readOnly, ProcessesType @default)
        {
            // Same checks and order as EnabledStatusCfg: null or empty options first, then value,
            // then default.
            if (options == null || options.Count() < 1)
            {
                throw new ArgumentException(Resource.CfgTypeEx_OptionsCannotBeEmpty);
            }

            if (!options.Any(o => o.Equals(value)))
            {
                throw new ArgumentException(Resource.CfgTypeEx_ValueMustBeOneOfTheOptions);
            }

            if (!options.Any(o => o.Equals(@default)))
            {
                throw new ArgumentException(Resource.CfgTypeEx_DefaultMustBeOneOfTheOptions);
            }

            this.Default = @default;
            // The caller's sequence is stored by reference, as in EnabledStatusCfg, so the setter
            // sees later changes to it.
            this.Options = options;
            this.ReadOnly = readOnly;
            this.m_value = value;
        }

        /// <summary>
        /// Gets the options for this type. They are either "Managed", "UnManaged" and "Native" or only one of them
        /// into a list.
        /// </summary>
        public IEnumerable<ProcessesType> Options { get; }

        /// <summary>
        /// Gets a flag indicating whether or not this value is readonly.
        /// </summary>
        public bool ReadOnly { get; }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public ProcessesType Default { get; }

        /// <summary>
        /// Gets or sets the configured value.
        /// </summary>
        /// <exception cref="ArgumentException">Thrown when trying to set value to an ARgument that is not amongst Options.</exception>
        public ProcessesType Value
        {
            get
            {
                return this.m_value;
            }
            set
            {
                // Read-only entries and values outside the options throw ArgumentException. The
                // stored value stays unchanged.
                if (!this.ReadOnly && this.Options.Any(v => v.Equals(value)))
                {
                    this.m_value = value;
                }
                else
                {
                    throw new ArgumentException(Resource.CfgTypeEx_ValueCannotBeSet);
                }
            }
        }
    }

    /// <summary>
    /// Configuration type for custom properties.
    /// </summary>
    public class ProviderPropertyCfg : IProviderPropertyCfg
    {
        /// <summary>
        /// Backing field, so the Value setter can refuse changes when ReadOnly is set.
        /// </summary>
        private string m_value;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderPropertyCfg" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="id">The id.</param>
        /// <param name="dataType">The data type.</param>
        /// <param name="description">The description.</param>
        /// <param name="isPublic">if set to <c>true</c> [is public].</param>
        /// <param name="readOnly">if set to <c>true</c> [read only].</param>
        /// <param name="default">The default.</param>
        /// <param name="value">The value.</param>
        /// <param name="resultPropName">Name of the result prop.</param>
        /// <param name="resultPropDataType">Type of the result prop data.</param>
        /// <param name="resultsGlobal">if set to <c>true</c> [results global].</param>
        public ProviderPropertyCfg(String name,
                                   Guid id,
                                   PropertyDataType dataType,
                                   String description,
                                   bool isPublic,
                                   bool readOnly,
                                   String @default,
                                   String value,
                                   String resultPropName,
                                   PropertyDataType resultPropDataType,
                                   bool resultsGlobal)
            : base()
        {
            // Nothing is validated. DefaultValue and value need not match DataType, and any string
            // argument may be null.
            this.Name = name;
            this.Id = id;
            this.DataType = dataType;
            this.Description = description;
            this.ReadOnly = readOnly;
            this.DefaultValue = @default;
            // The field is written directly, so a read-only property still receives its initial
            // value.
            this.m_value = value;
            this.ResultPropertyName = resultPropName;
            this.ResultDataType = resultPropDataType;
            this.IsPublic = isPublic;
            this.ResultIsGlobal = resultsGlobal;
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
        }

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <value>
        /// The type of the data.
        /// </value>
        public PropertyDataType DataType
        {
            get;
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public String Description
        {
            get;
        }

        /// <summary>
        /// Gets the read only.
        /// </summary>
        /// <value>
        /// The read only.
        /// </value>
        public bool ReadOnly
        {
            get;
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <value>
        /// The default value.
        /// </value>
        public String DefaultValue
        {
            get;
        }

        /// <summary>
        /// Gets the name of the result property.
        /// </summary>
        /// <value>
        /// The name of the result property.
        /// </value>
        public String ResultPropertyName
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is public.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is public; otherwise, <c>false</c>.
        /// </value>
        public bool IsPublic
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether [result is global].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [result is global]; otherwise, <c>false</c>.
        /// </value>
        public bool ResultIsGlobal
        {
            get;
        }

        /// <summary>
        /// Gets the type of the result data.
        /// </summary>
        /// <value>
        /// The type of the result data.
        /// </value>
        public PropertyDataType ResultDataType
        {
            get;
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public String Value
        {
            get
            {
                return this.m_value;
            }
            set
            {
                // Only the read-only flag is checked. The string is not tested against DataType or
                // DefaultValue, and null is accepted.
                if (!this.ReadOnly)
                {
                    this.m_value = value;
                }
                else
                {
                    throw new ArgumentException(Resource.ProviderPropertyCfgEx_ValueIsNotAllowedToChange);
                }
            }
        }
    }
}
