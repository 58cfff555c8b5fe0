using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JALVIREX.Common.Utils;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy
{
    /// <summary>
    /// Helpers of the legacy services.
    /// </summary>
    internal static class LegacyExtensions
    {
        /// <summary>The items as an array; none (null) gives an empty array.</summary>
        public static T[] ToEmptyArray<T>(this IEnumerable<T> items) => items?.ToArray() ?? new T[0];

        /// <summary>The folder the assembly was loaded from.</summary>
        public static string GetAssemblyDirectory(this Assembly assembly) => PathExtension.GetAssemblyDirectory(assembly);
    }
}
