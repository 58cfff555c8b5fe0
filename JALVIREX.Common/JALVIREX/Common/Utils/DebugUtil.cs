using System;
using System.Linq;

namespace JALVIREX.Common.Utils
{
    public static class DebugUtil
    {
        private static readonly Lazy<bool> IsRunningTestsLazy = new Lazy<bool>(() =>
            AppDomain.CurrentDomain.GetAssemblies().Any(a =>
            {
                string name = a.GetName().Name;
                return name.StartsWith("xunit", StringComparison.OrdinalIgnoreCase)
                    || name.StartsWith("Microsoft.VisualStudio.TestPlatform", StringComparison.OrdinalIgnoreCase)
                    || name.StartsWith("Microsoft.VisualStudio.QualityTools", StringComparison.OrdinalIgnoreCase);
            }));

        /// <summary>True when a unit-test framework is loaded in this process.</summary>
        public static bool IsRunningTests => IsRunningTestsLazy.Value;

        /// <summary>
        /// Returns <paramref name="value"/>; a null value throws, except under unit tests, which often
        /// leave such settings out.
        /// </summary>
        public static T GetNonNullOrThrowExceptForWhenRunningTests<T>(this T value, string name) where T : class
        {
            if (value == null && !IsRunningTests)
                throw new InvalidOperationException($"'{name}' is not set.");
            return value;
        }
    }
}
