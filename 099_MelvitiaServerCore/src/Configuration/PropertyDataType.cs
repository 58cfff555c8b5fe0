namespace Melvitia.Server.Core.Configuration
{
    /// <summary>
    /// The data type of a property.
    /// </summary>
    internal enum PropertyDataType
    {
        /// <summary>
        /// The explicit values are fixed so that stored numbers keep their meaning. None is 6 and
        /// has no counterpart in the serialized PropertyDataType enum, so it cannot be written to
        /// the configuration XML.
        /// </summary>
        String = 0,
        Boolean = 1,
        DateTime = 2,
        Long = 3,
        Decimal = 4,
        ImageInfo = 5,
        None = 6
    }
}
