namespace NullableReferenceTypesSupport // useful in .net standard 2.0 only
{
    /// <summary>
    /// methods to check if string, is null or empty
    /// </summary>
    internal static class String
    {
        /// <summary>
        /// The attribute lets the nullable analysis treat value as non-null after a false result,
        /// which string.IsNullOrEmpty lacks on .NET Standard 2.0.
        /// </summary>
        public static bool IsNullOrEmpty([System.Diagnostics.CodeAnalysis.NotNullWhen(false)]string value)
        {
            return string.IsNullOrEmpty(value);
        }
        public static bool IsNullOrWhiteSpace([System.Diagnostics.CodeAnalysis.NotNullWhen(false)]string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
