using System;
using System.AddIn.Contract;
using System.Linq;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts
{
    /// <summary>
    /// The struct describes a boolean configuration object.
    /// The configuration options are unique for a provider and can be edited in the host application.
    /// The <see cref="Options"/> contain all available options.
    /// The <see cref="ReadOnly"/> indicates if <see cref="Value">value</see> can be edited or not.
    /// The <see cref="Value"/> is the selected value.
    /// The <see cref="Default"/> value is that value that was sat on first initialization.
    /// </summary>
    [Serializable]
    public struct BoolCfg
    {
        /// <summary>
        /// Construct the instance.
        /// </summary>
        /// <param name="options">The available options</param>
        /// <param name="value">The current value.</param>
        /// <param name="readOnly">Indicates if the value can be edited.</param>
        /// <param name="default">The default value.</param>
        public BoolCfg(IListContract<bool> options, bool value, bool readOnly, bool @default)
            : this()
        {
            // Options must hold at least one entry, so an empty list fails here rather than
            // producing a config no value could satisfy.
            if (options == null ||
                options.GetCount() < 1)
            {
                throw new ArgumentException(Resource.CfgTypeEx_OptionsCannotBeEmpty);
            }

            // Value and default are both checked against the options, so a list of only true makes
            // false impossible for either.
            if (!options.Contains(value))
            {
                throw new ArgumentException(Resource.CfgTypeEx_ValueMustBeOneOfTheOptions);
            }

            if (!options.Contains(@default))
            {
                throw new ArgumentException(Resource.CfgTypeEx_DefaultMustBeOneOfTheOptions);
            }

            // Properties are set only after all checks pass, so a thrown constructor never yields
            // a half-filled config.
            Options = options;
            ReadOnly = readOnly;
            Default = @default;
            Value = value;
        }

        /// <summary>
        /// Gets the available options.
        /// </summary>
        public IListContract<bool> Options
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets if the value can be edited.
        /// </summary>
        public bool ReadOnly
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public bool Default
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the current value.
        /// </summary>
        public bool Value
        {
            get;
            private set;
        }
    }
}
