using System;

namespace Melvitia.Applications.Tray.Utilities
{
    internal static class FeatureFlagSanitizationUtils
    {
        /// <summary>
        /// Creates a lambda to cap a value passed into it at a specific max
        /// </summary>
        /// <param name="maxValue">The value that func capped at </param>
        /// <returns>A func that will follow an enforced maximum constraint when called</returns>
        internal static Func<int, int> EnforceMaximumValueFunc(int maxValue)
        {
            // Only the upper bound is enforced: with max 50, 80 gives 50 and -5 stays -5.
            return inputValue => Math.Min(inputValue, maxValue);
        }
    }
}
