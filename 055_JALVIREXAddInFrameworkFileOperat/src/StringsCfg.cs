using System;
using System.AddIn.Contract;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts
{
    /// <summary>
    /// This struct describes a configuration value that is a list of strings. 
    /// The features of this config value is equal to <see cref="BoolCfg"/>.
    /// </summary>
    [Serializable]
    public struct StringsCfg
    {
        /// <summary>
        /// Construct the instance.
        /// </summary>
        public StringsCfg(IListContract<string> value, bool readOnly, IListContract<string> @default)
            :this()
        {
            // Unlike the other configs there are no options and no checks, so null or empty lists
            // are accepted.
            this.ReadOnly = readOnly;
            this.Default = @default;
            this.Value = value;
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
        public IListContract<string> Default
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the current value.
        /// </summary>
        public IListContract<string> Value
        {
            get;
            private set;
        }
    }
}
