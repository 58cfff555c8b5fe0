namespace Melvitia.Applications.Tray.ApplicationMonitor.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization;
    using Autodesk.Common.IO;
    using Melvitia.Applications.Tray.ApplicationMonitor.Models.TitleAlgorithms;
    using FileExtensionsVisibility = Melvitia.Applications.Tray.ApplicationMonitor.Models.TitleAlgorithms.FileExtensionsVisibility;

    /// <summary>
    /// Provides application specific rules to the <see cref="ApplicationSource"/>
    /// </summary>
    [DebuggerDisplay("Version: {" + nameof(MinimumVersion) + "}        Monitor Type: {" + nameof(MonitorType) + "}")]
    internal class ApplicationVersion
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationVersion"/> class.
        /// </summary>
        /// <param name="serializedApplicationVersion">Deserializes the xml of the <see cref="ApplicationSourcesApplicationVersion"/></param>
        public ApplicationVersion(ApplicationSourcesApplicationVersion serializedApplicationVersion)
        {
            MonitorType = ConvertMonitorType(serializedApplicationVersion.MonitorType);
            // An entry without an Enabled attribute counts as enabled; only an explicit false
            // disables it.
            this.IsEnabled = !serializedApplicationVersion.EnabledSpecified || serializedApplicationVersion.Enabled;

            if (string.IsNullOrEmpty(serializedApplicationVersion.MinimumVersion))
            {
                this.MinimumVersion = new Version(0, 0, 0, 0);
            }
            else
            {
                // Major.Minor.Build.Revision
                this.MinimumVersion = new Version(serializedApplicationVersion.MinimumVersion);
            }

            // Exact-match is added before starts-with, so consumers iterating TitleAlgorithms see
            // that order; neither present leaves the list empty.
            var algorithms = new List<TitleAlgorithm>();

            // see if we have an exact match algorithm and its properties
            if (serializedApplicationVersion?.TitleAlgorithms?.ExactMatch != null)
            {
                // Both is the default when the configuration does not specify title extension
                // visibility.
                FileExtensionsVisibility visibility = FileExtensionsVisibility.Both;
                if (serializedApplicationVersion.TitleAlgorithms.ExactMatch.FileExtensionsInTitleSpecified)
                {
                    visibility = ConvertFileExtensionsVisibility(serializedApplicationVersion.TitleAlgorithms.ExactMatch.FileExtensionsInTitle);
                }

                algorithms.Add(new ExactMatchTitleAlgorithm(visibility));
            }

            // see if we have an StartsWith match algorithm and its properties
            if (serializedApplicationVersion?.TitleAlgorithms?.StartsWith != null)
            {
                FileExtensionsVisibility visibility = FileExtensionsVisibility.Both;
                if (serializedApplicationVersion.TitleAlgorithms.StartsWith.FileExtensionsInTitleSpecified)
                {
                    visibility = ConvertFileExtensionsVisibility(serializedApplicationVersion.TitleAlgorithms.StartsWith.FileExtensionsInTitle);
                }

                algorithms.Add(new StartsWithTitleAlgorithm(visibility));
            }

            // Reference tracking is off unless the configuration sets it explicitly to true.
            this.TrackReferences = serializedApplicationVersion.TrackReferencesSpecified && serializedApplicationVersion.TrackReferences;
            this.TitleAlgorithms = algorithms;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled. An override set in the configuration
        /// to allow testing on new uncertified client versions.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled for monitoring; otherwise, <c>false</c>.</value>
        public bool IsEnabled { get; }

        /// <summary>
        /// Gets the variation to use to monitor processes
        /// </summary>
        /// <value>The type of the monitor.</value>
        public MonitorType MonitorType { get; }

        /// <summary>
        /// Gets the earliest version where this configuration applies.  Meaning for applications that are
        /// less than this version, the <see cref="TitleAlgorithms"/> are undefined.
        /// </summary>
        /// <value>The lowest version where this configuration applies</value>
        public Version MinimumVersion { get; }

        /// <summary>
        /// Gets a value indicating if Desktop Connector should interact with the application's [cross-reference/xref] API to determine file references.
        /// If this value is false, Desktop Connector will not keep track of references for this application.
        /// </summary>
        /// <value><c>true</c> if track references; otherwise, <c>false</c>.</value>
        public bool TrackReferences { get; }

        /// <summary>
        /// Gets the algorithm that matches the title of an application's window to a file
        /// </summary>
        /// <value>The matching algorithm</value>
        public IEnumerable<TitleAlgorithm> TitleAlgorithms { get; }

        /// <summary>
        /// Converts the serialize enumeration value to a class that a consumer can use.
        /// </summary>
        /// <param name="visibility">The visibility.  Specifies how how the title bar reports a file extension.</param>
        /// <returns>An enumeration that is easier for a consumer to use</returns>
        private static FileExtensionsVisibility ConvertFileExtensionsVisibility(Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization.FileExtensionsVisibility visibility)
        {
            switch (visibility)
            {
                case Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization.FileExtensionsVisibility.Hidden:
                    return FileExtensionsVisibility.Hidden;
                case Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization.FileExtensionsVisibility.Both:
                    return FileExtensionsVisibility.Both;
                case Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization.FileExtensionsVisibility.Shown:
                    return FileExtensionsVisibility.Shown;
            }

            // An unmapped value throws instead of picking a default, so new serialized values need
            // a case here.
            throw new InvalidEnumArgumentException(nameof(visibility));
        }

        /// <summary>
        /// Converts from the serialized monitor type to a business class that is easier for our code to use.
        /// </summary>
        /// <param name="serializedType">The serialized type.</param>
        /// <returns>The engine's type</returns>
        private static Models.MonitorType ConvertMonitorType(Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization.MonitorType serializedType)
        {
            switch (serializedType)
            {
                case Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization.MonitorType.SDI:
                    return Models.MonitorType.SingleDocumentInterface;
                case Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization.MonitorType.MDI:
                    return Models.MonitorType.MultipleDocumentInterface;
                case Configuration.Serialization.MonitorType.MDINoParent:
                    return Models.MonitorType.MultipleDocumentInterfaceWithNoCommonParent;
                case Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization.MonitorType.FileLocking:
                    return Models.MonitorType.FileLocking;
                case Melvitia.Applications.Tray.ApplicationMonitor.Configuration.Serialization.MonitorType.CustomInventor:
                    return Models.MonitorType.CustomInventor;
            }

            // A new serialized monitor type must be added here and handled in ApplicationMonitor,
            // or loading the configuration fails.
            throw new InvalidEnumArgumentException(nameof(serializedType));
        }
    }
}
