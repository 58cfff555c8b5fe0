namespace Autodesk.Extensions
{
    /// <summary>
    /// The checks of <see cref="Check"/> called on the value itself, as in <c>logger.IsNotNull(nameof(logger))</c>.
    /// </summary>
    public static class CheckExtensions
    {
        public static T IsNotNull<T>(this T value, string name = null) => Check.IsNotNull(value, name);

        public static string IsNotNullOrWhitespace(this string value, string name = null) => Check.IsNotNullOrWhitespace(value, name);

        public static T IsNotEqual<T>(this T value, T notExpected, string name = null) => Check.IsNotEqual(value, notExpected, name);
    }
}
