namespace Melvitia.Applications.Tray.ApplicationMonitor.Models
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization;

    /// <summary>
    /// Represents a single application such as Inventor or AutoCAD that can be monitored for open files.
    /// This object holds all the configuration for a single instance of an application.
    /// </summary>
    [DebuggerDisplay("{" + nameof(ProcessName) + "}")]
    internal class ApplicationSource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationSource"/> class.
        /// </summary>
        /// <param name="serializedApplicationSource">The deserialized version of <see cref="ApplicationSourcesApplication"/></param>
        public ApplicationSource(ApplicationSourcesApplication serializedApplicationSource)
        {
            this.ProcessName = serializedApplicationSource.ProcessName;
            // Sorting from highest MinimumVersion down lets GetCompatibleVersion return the first
            // entry not above the process version; Versions is null when the configuration has no
            // version entries.
            this.Versions = serializedApplicationSource.Version?.Select(v => new ApplicationVersion(v)).OrderByDescending(v => v.MinimumVersion).ToArray();
        }

        /// <summary>
        /// Gets name of the process. This is the name of the .exe file that represents the application.
        /// This does not contain any file extension (ex: no ".exe").
        /// </summary>
        /// <value>The name of the process.</value>
        public string ProcessName { get; }

        /// <summary>
        /// Gets a collection of versions of this application sources that determines the 
        /// rules for the application version, ordered from the highest minimum version down.
        /// </summary>
        /// <value>A list of application specific versions</value>
        public IEnumerable<ApplicationVersion> Versions { get; }

        /// <summary>
        /// Gets the first application specific version where the <see cref="ApplicationVersion.MinimumVersion"/> is
        /// less than or equal to the <paramref name="sourceVersion"/>.
        /// </summary>
        /// <param name="sourceVersion">The source version.</param>
        /// <returns>The application versions to base monitoring off of</returns>
        public ApplicationVersion GetCompatibleVersion(Version sourceVersion)
        {
            if (this.Versions == null || this.Versions.Any() == false)
                return null;

            foreach (ApplicationVersion version in this.Versions)
            {
                // Because the list is sorted descending, the first match is the closest
                // lower-or-equal entry, for example 24.2 picks the 24.0 entry over 23.0.
                if (sourceVersion >= version.MinimumVersion)
                    return version;
            }

            return null;
        }
    }
}
