/*
 * Maps a raw version number onto SolidWorksVersion through a threshold list, and converts between
 * enum types by integer value.
 */
using SolidWorks.Interop.swdocumentmgr;
using System;
using System.Collections.Generic;
using System.Linq;
using CaldeLio.SWDMProvider.Enums;

namespace CaldeLio.SWDMProvider.Helpers
{
    internal static class Utilities
    {
        public static SolidWorksVersion GetVersion(int swVersion) {
            SolidWorksVersion swSelVersion = SolidWorksVersion.Unknown;
            // Picks the first threshold not below swVersion and uses its index as the enum value.
            // For example, 3000 passes 2800 and stops at 3100, which is index 7, or V2006. A value
            // at or below 0 or above 19000 gives Unknown.
            var selVer = SWVersions.Select((x, i) => new { Index = i, Version = x }).FirstOrDefault(y => swVersion <= y.Version);
            if (selVer != null && selVer.Index > 0) { // >= SW2000
                swSelVersion = (SolidWorksVersion)selVer.Index;
            }
            return swSelVersion;
        }

        /// <summary>
        /// The index order must follow SolidWorksVersion, because GetVersion casts the index
        /// directly.
        /// </summary>
        private static readonly IReadOnlyList<int> SWVersions = new List<int>() {
             0,
             1500,
             1750,
             1950,
             2200,
             2500,
             2800,
             3100,
             3400,
             3800,
             4100,
             4400,
             4700,
             5000,
             6000,
             7000,
             8000,
             9000,
             10000,
             11000,
             12000,
             13000,
             14000,
             15000,
             16000,
             17000,
             18000,
             19000,
        };
    }

    internal static class EnumToConverter<T> where T : struct {
        internal static T Convert(Enum value) {
            // Goes through Int32, so the target keeps the same number; a number with no named
            // member still converts, without a name.
            int intValue = System.Convert.ToInt32(value);
            return (T)Enum.ToObject(typeof(T), intValue);
        }
    }
}
