using System;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.FileProperties {
    /// <summary>
    /// Defines the data type attribute for each <see cref="FileProperty"/>
    /// </summary>
    public enum DataTypeEnum {
        /// <summary>
        /// Defines that the property is of boolean type
        /// </summary>
        Bool,
        /// <summary>
        /// Defines that the property is some sort of numeric data type
        /// </summary>
        Numeric,
        /// <summary>
        /// Defines that the property is some sort of stringy data type
        /// </summary>
        String,
        /// <summary>
        /// Defines that the property is some sort of date and time data type
        /// </summary>
        DateTime,
        /// <summary>
        /// Defines that the property is some sort of an image type data type
        /// </summary>
        Image
    }
}
