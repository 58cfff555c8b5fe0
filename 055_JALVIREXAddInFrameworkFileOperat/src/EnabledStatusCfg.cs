using System;
using System.AddIn.Contract;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts
{
    /// <summary>
    /// The struct describes an enabled status configuration object.
    /// The features of this config value are equal to <see cref="BoolCfg"/>.
    /// </summary>
    [Serializable]
    public struct EnabledStatusCfg
    {
        /// <summary>
        /// Construct the instance.
        /// </summary>
        /// <param name="options">The available options</param>
        /// <param name="value">The current value.</param>
        /// <param name="readOnly">Indicates if the value can be edited.</param>
        /// <param name="default">The default value.</param>
        public EnabledStatusCfg(IListContract<EnabledStatus> options, EnabledStatus value, bool readOnly, EnabledStatus @default)
            : this()
        {
            // Same rules as BoolCfg: non-empty options, and value and default must both be among
            // them.
            if (options == null ||
                options.GetCount() < 1)
            {
                throw new ArgumentException(Resource.CfgTypeEx_OptionsCannotBeEmpty);
            }

            // Options of only Never force value and default to Never as well, which keeps the
            // service permanently off.
            if (!options.Contains(value))
            {
                throw new ArgumentException(Resource.CfgTypeEx_ValueMustBeOneOfTheOptions);
            }

            if (!options.Contains(@default))
            {
                throw new ArgumentException(Resource.CfgTypeEx_DefaultMustBeOneOfTheOptions);
            }

            // Assignment follows validation, so an invalid combination never produces an instance.
            Options = options;
            ReadOnly = readOnly;
            Default = @default;
            Value = value;
        }

        /// <summary>
        /// Gets the available options.
        /// </summary>
        public IListContract<EnabledStatus> Options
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
        public EnabledStatus Default
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the current value.
        /// </summary>
        public EnabledStatus Value
        {
            get;
            private set;
        }
    }
}
