namespace JALVIREX.SDK.Common
{
    /// <summary>
    /// Property data type enumeration
    /// </summary>
    public enum PropertyDataType
    {
        /// <summary>
        /// Member order fixes the underlying values: Bool 0, Integer 1, String 2.
        /// </summary>
        Bool,
        Integer,
        String
    }
}
