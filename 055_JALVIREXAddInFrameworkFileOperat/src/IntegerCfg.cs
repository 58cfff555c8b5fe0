using System;
using System.AddIn.Contract;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts
{
    /// <summary>
    /// The struct describes a Integer configuration object.
    /// The configuration options are unique for a provider and can be edited in the host application. Its restricted to values greater or equal than a minimum and less than or equal a maximum.
    /// The <see cref="Minimum"/> defines the minimum allowed value for this configuration.
    /// The <see cref="Maximum"/> defines the maximum allowed value for this configuration.
    /// The <see cref="ReadOnly"/> indicates if <see cref="Value">value</see> can be edited or not.
    /// The <see cref="Value"/> is the selected value.
    /// The <see cref="Default"/> value is that value that was sat on first initialization.
    /// </summary>
    [Serializable]
    public struct IntegerCfg
    {
        /// <summary>
        /// Construct the instance.
        /// </summary>
        /// <param name="minimum">Defines the minimum value (greater or equal). <see cref="IntegerCfg.Minimum"/></param>
        /// <param name="maximum">Defines the maximum value (less or equal). <see cref="IntegerCfg.Maximum"/></param>
        /// <param name="value">The current value.</param>
        /// <param name="readOnly">Indicates if the value can be edited.</param>
        /// <param name="default">The default value.</param>
        public IntegerCfg(int minimum, int maximum, int value, bool readOnly, int @default)
            :this()
        {
            // The range may be a single value when minimum equals maximum, e.g. 1 to 1.
            if (minimum > maximum)
            {
                throw new ArgumentException(Resource.IntegerCfgEx_MinCannotBiggerThanMax);
            }
            // Both bounds are inclusive, so with 1 to 10 a default of 10 passes and 11 fails.
            if (@default < minimum || maximum < @default)
            {
                throw new ArgumentException(Resource.IntegerCfgEx_DefaultMustBeInRange);
            }
            // Value is checked after default, so when both are out of range the default error is
            // thrown.
            if (value < minimum || maximum < value)
            {
                throw new ArgumentException(Resource.IntegerCfgEx_ValueMustBeInRange);
            }


            // All fields are assigned only after every range check passes.
            this.Minimum = minimum;
            this.Maximum = maximum;
            this.ReadOnly = readOnly;
            this.Default = @default;
            this.Value = value;
        }
        #region Properties

        /// <summary>
        /// Gets the minimum value (greater or equal) 
        /// </summary>
        public int Minimum
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the maximum value (less or equal) 
        /// </summary>
        public int Maximum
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
        public int Default
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the current value.
        /// </summary>
        public int Value
        {
            get;
            private set;
        }
        #endregion
    }
}
