using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using static SyncEngine.SyncOperations;

namespace SyncEngine.Utilities
{
    /// <summary>
    /// Options in Json serializer settings.
    /// </summary>
    public static class JsonOptions
    {
        /// <summary>
        /// A static set of options using the Json serializer.
        /// </summary>
        public static JsonSerializerSettings Options { get; } = new JsonSerializerSettings
        {
            Formatting = Formatting.None,
            NullValueHandling = NullValueHandling.Ignore,
            Culture = CultureInfo.InvariantCulture,
            DateTimeZoneHandling = DateTimeZoneHandling.Utc
        };
    }

    /// <summary>
    /// Utilities for serialization, deserialization, and debugging.
    /// </summary>
    public static class SyncExtensions
    {
        // Walks the changes and conflicts of the sync result.
        // "Conditional" indicates this method will be included in DEBUG builds only.
        [Conditional("DEBUG")]
        public static void Dump(this ISyncTreesResponse result,
            SyncTreesRequest request,
            ISyncStoreActions store)
        {
            // Because of Conditional("DEBUG"), call sites are removed in other builds, so none of
            // these arguments are even evaluated there.
            if (result.ChangesToLocal.Any()
                || result.ChangesToRemote.Any()
                || result.Conflicts.Any())
            {
                if (result.ChangesToLocal.Any())
                {
                    foreach (var x in result.ChangesToLocal)
                    {
                    }
                }

                if (result.ChangesToRemote.Any())
                {
                    foreach (var x in result.ChangesToRemote)
                    {
                    }
                }

                if (result.Conflicts.Any())
                {
                    foreach (var x in result.Conflicts)
                    {
                    }
                }
            }
        }
    }
}
