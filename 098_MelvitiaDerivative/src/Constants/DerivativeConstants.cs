using System;

namespace Melvitia.Derivative.Constants
{
    public static class DerivativeConstants
    {
        /// <summary>Name of the request property and of the HTTP header that carry a design's region.</summary>
        public const string RegionParameterName = "region";

        /// <summary>The region of a design whose endpoints name none.</summary>
        public const string DefaultRegion = "US";

        /// <summary>ACM namespace of the WIP data management designs.</summary>
        public const string WipdmNamespace = "wipdm";

        /// <summary>Longest time an export translation is waited for.</summary>
        public const int TranslationTimeoutSeconds = 600;

        /// <summary>Wait between two looks at a translation's manifest.</summary>
        public static readonly TimeSpan CheckProgressDelay = TimeSpan.FromSeconds(5);

        /// <summary>Manifest roles of the resources an SVF translation downloads.</summary>
        public static readonly string[] SvfTargetRoles = { "svf", "graphics" };

        /// <summary>Longest time the availability check of one resource may take.</summary>
        public static readonly TimeSpan ResourceAvailabilityTimeout = TimeSpan.FromSeconds(30);

        public static readonly TimeSpan SingleResourceDownloadTimeout = TimeSpan.FromMinutes(5);

        public static readonly TimeSpan PackageDownloadTimeout = TimeSpan.FromMinutes(10);
    }
}
