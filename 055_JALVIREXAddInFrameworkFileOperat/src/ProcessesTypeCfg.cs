using System;
using System.AddIn.Contract;
using System.Linq;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts
{
    /// <summary>
    /// The struct describes the "Processes" configuration object.
    /// It can be used to inform the host if the providerinstance is allowed to be called
    /// from multiple processes or not. E.g. a multi process system could call the provider
    /// in the same time.
    /// E.g. an Adobe InDesign instance creates for every iNDD document a instance of the
    /// provider to ensure that the activities are safe. But you can share the provider
    /// across all documents of the same application instance and so speedup the solution.
    /// </summary>
    [Serializable]
    public struct ProcessesTypeCfg
    {
        /// <summary>
        /// Constructs the instance.
        /// </summary>
        /// <param name="options">Defines the available calling options. See <see cref="Options"/> for details.</param>
        /// <param name="value">Selected/preset value. See <see cref="Value"/> for details.</param>
        /// <param name="readOnly">Defines if the value can only be read. See <see cref="ReadOnly"/> for details.</param>
        /// <param name="default">Initial value. See <see cref="Default"/> for details.</param>
        public ProcessesTypeCfg(IListContract<ProcessesType> options, ProcessesType value, bool readOnly, ProcessesType @default) : this() {
            // Null and empty options are rejected alike, so a config always offers at least one
            // ProcessesType.
            if (options == null ||
                options.GetCount() < 1) {
                throw new ArgumentException(Resource.CfgTypeEx_OptionsCannotBeEmpty);
            }

            // A value outside the options fails, e.g. options of only Single with value
            // PerInstance.
            if (!options.Contains(value)) {
                throw new ArgumentException(Resource.CfgTypeEx_ValueMustBeOneOfTheOptions);
            }

            // Default is held to the same option set as value, so resetting to default stays
            // valid.
            if (!options.Contains(@default)) {
                throw new ArgumentException(Resource.CfgTypeEx_DefaultMustBeOneOfTheOptions);
            }

            // Assignment order has no effect; every check has already passed before any property
            // is set.
            this.Default = @default;
            this.Options = options;
            this.ReadOnly = readOnly;
            this.Value = value;
        }

        /// <summary>
        /// Gets the available options.
        /// </summary>
        public IListContract<ProcessesType> Options {
            get;
            private set;
        }

        /// <summary>
        /// Gets if the value can be edited.
        /// </summary>
        public bool ReadOnly {
            get;
            private set;
        }

        /// <summary>
        /// Gets the default value.
        /// </summary>
        public ProcessesType Default {
            get;
            private set;
        }

        /// <summary>
        /// Gets the current value.
        /// </summary>
        public ProcessesType Value {
            get;
            private set;
        }
    }
}
