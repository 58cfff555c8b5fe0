namespace Autodesk.Extensions
{
    /// <summary>
    /// Helpers over strings.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Shortens text longer than <paramref name="maxLength"/> to that length by keeping its start
        /// and its last <paramref name="endLength"/> characters joined by <paramref name="ellipsis"/>;
        /// shorter text is returned unchanged.
        /// </summary>
        public static string ShortenString(this string value, int maxLength, int endLength, string ellipsis)
        {
            Check.IsNotNull(value, nameof(value));
            Check.IsPositiveOrZero(endLength, nameof(endLength));
            ellipsis = ellipsis ?? string.Empty;
            if (value.Length <= maxLength)
            {
                return value;
            }

            int startLength = maxLength - endLength - ellipsis.Length;
            Check.IsPositiveOrZero(startLength, nameof(maxLength));
            return value.Substring(0, startLength) + ellipsis + value.Substring(value.Length - endLength);
        }
    }
}
