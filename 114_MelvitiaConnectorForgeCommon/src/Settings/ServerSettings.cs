/*
 * Loads key/value pairs from a Settings.xml file beside the executing assembly into a
 * case-insensitive dictionary and exposes them as typed properties that are parsed on every read
 * rather than cached. String settings come back null when absent, while numeric, boolean and enum
 * settings fall back to hard-coded defaults through the private GetSetting and GetEnumSetting
 * overloads. The nested Throttling class reads the same dictionary through its owner, so values
 * set after construction are visible to it. Endpoint URIs are formed by plain string concatenation
 * of a base setting and a path setting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using Autodesk.Common;
using Autodesk.Common.Exceptions;
using Autodesk.Common.Extensions;
using Autodesk.DM.Wip.Operations;
using Melvitia.Connector.Forge.Common.Throttling;
using Autodesk.Extensions;
using Melvitia.Connector.Forge.Common.Settings;

namespace Melvitia.Connector.Forge.Common.Settings
{
    public class ServerSettings : IServerSettings
    {
        /// <summary>
        /// Keys as they appear in the Key attribute of Setting elements; lookup ignores case, so
        /// the file's spelling need not match these exactly.
        /// </summary>
        public static class Constants
        {
            public const string ForceServiceFailures = "ForceServiceFailures";
            public const string FusionDriveEnvironment = "FusionDriveEnvironment";
            public const string Environment = "Environment";
            public const string OxygenUri = "OxygenURI";
            public const string ApigeeUri = "ApigeeURI";
            public const string SwitchboardServiceUri = "SwitchboardServiceURI";
            public const string WipPath = "WIPPath";
            public const string A360Path = "A360Path";
            public const string DerivativePath = "DerivativePath";
            public const string DirectS3ApiBase = "DirectS3ApiBase";
            public const string DirectS3ApiPath = "DirectS3ApiPath";
            public const string SwitchboardPath = "SwitchboardPath";
            public const string A360BrowserUri = "A360BrowserURI";
            public const string AutodeskDriveBrowserURIPrefix = "AutodeskDriveBrowserURIPrefix";
            public const string OssUri = "OSSURI";
            public const string FusionHubUri = "FusionHubURI";
            public const string DriveMicroserviceUri = "DriveMicroserviceURI";
            public const string UploadChunkSizeBytes = "UploadChunkSizeBytes";
            public const string Timeout = "Timeout";
            public const string OssThreads = "OSSThreads";
            public const string MaxUploadTimeoutSeconds = "MaxUploadTimeoutSeconds";
            public const string MaxUploadRetry = "MaxUploadRetry";
            public const string AllowUploadUnderRoot = "AllowUploadUnderRoot";
            public const string BlockUploadFileExtensions = "BlockUploadFileExtensions";
            public const string HubRefreshInterval = "HubRefreshInterval";
            public const string SwitchEnvironmentExe = "SwitchEnvironmentExe";
            public const string SystemNetServicePointManagerDefaultConnectionLimit = "System.Net.ServicePointManager.DefaultConnectionLimit";
        }

        public enum ServerEnvironment
        {
            Production,
            Staging,
            Development
        }

        /// <summary>
        /// Unknown is the fallback for FusionDriveEnvironment when the setting is absent or does
        /// not parse.
        /// </summary>
        public enum FusionEnvironment
        {
            Production,
            StandBy,
            Staging,
            QA,
            Dev,
            Unknown
        }

        /// <summary>
        /// Throttling limits read from the owning settings' dictionary on each access. Every getter
        /// here substitutes a default for an absent key, so none returns null even though the types
        /// are nullable; a present but non-numeric value makes Convert or TimeSpan.Parse throw
        /// instead.
        /// </summary>
        public class Throttling : IThrottlingSettings
        {
            /// <summary>
            /// 6 × 1024 × 1024 × 1024 = 6,442,450,944 bytes, or 6 GiB, the upper bound given to
            /// Clamp for MaximumFileSizeForUpload.
            /// </summary>
            internal const long UltimateMaxSizeFromConfig = 6L * 1024 * 1024 * 1024;

            /// <summary>
            /// Owner whose dictionary the getters read, so changes made through the owner's setters
            /// show up here.
            /// </summary>
            private readonly ServerSettings _settings;

            internal Throttling(ServerSettings settings)
            {
                _settings = settings;
            }

            private static class ThrottlingConstants
            {
                public const string MaxConcurrentFileTransfers = "MaxConcurrentFileTransfers";
                public const string ThrottledConcurrentFileTransfers = "ThrottledConcurrentFileTransfers";
                public const string MaximumFileSizeForUpload = "MaximumFileSizeForUpload";
                public const string MaximumNumberOfUploadsPerPeriod = "MaximumNumberOfUploadsPerPeriod";
                public const string PeriodForMaximumUploadCountReset = "PeriodForMaximumUploadCountReset";
            }

            public int? MaxConcurrentFileTransfers
            {
                get
                {
                    // Default 3, and unlike ThrottledConcurrentFileTransfers it is not passed
                    // through Clamp.
                    return Convert.ToInt32(
                        _settings.GetSetting(
                            ThrottlingConstants.MaxConcurrentFileTransfers, "3"), CultureInfo.InvariantCulture);
                }
            }

            public int? ThrottledConcurrentFileTransfers
            {
                get
                {
                    // Default 1, then passed to Clamp with the bounds 0 and 3; a resulting 0 gets
                    // its own message in ThrottlingManager.
                    return
                        Autodesk.Common.Math.Clamp(Convert.ToInt32(
                                _settings.GetSetting(
                                    ThrottlingConstants.ThrottledConcurrentFileTransfers, "1"),
                                CultureInfo.InvariantCulture), 0, 3);
                }
            }

            public long? MaximumFileSizeForUpload
            {
                get
                {
                    // The default 2147483648 bytes is 2 GiB; Clamp receives the bounds 1 and
                    // UltimateMaxSizeFromConfig, and Convert.ToInt64 throws on a non-numeric
                    // string.
                    return Autodesk.Common.Math.Clamp(Convert.ToInt64(_settings.GetSetting(ThrottlingConstants.MaximumFileSizeForUpload, "2147483648"), CultureInfo.InvariantCulture),
                        1L, UltimateMaxSizeFromConfig);
                }
            }

            public int? MaximumNumberOfUploadsPerPeriod
            {
                get
                {
                    // Default 300 uploads, counted by ThrottlingManager within each
                    // PeriodForMaximumUploadCountReset window.
                    return Convert.ToInt32(
                        _settings.GetSetting(
                            ThrottlingConstants.MaximumNumberOfUploadsPerPeriod, "300"), CultureInfo.InvariantCulture);
                }
            }

            public TimeSpan? PeriodForMaximumUploadCountReset
            {
                get
                {
                    // The default "1:00:00" parses as one hour in hours:minutes:seconds form; a
                    // value TimeSpan.Parse rejects throws FormatException.
                    return TimeSpan.Parse(
                        _settings.GetSetting(
                            ThrottlingConstants.PeriodForMaximumUploadCountReset, "1:00:00"), CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Keys compare case-insensitively, so "Timeout" and "timeout" address the same entry. The
        /// property setters below write into this dictionary directly.
        /// </summary>
        private Dictionary<string, string> _settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Held only while loading from the file; reads and the property setters do not take it.
        /// </summary>
        private readonly object _settingsLock = new object();

        /// <summary>
        /// Reads Settings.xml synchronously, so a missing or malformed file makes construction
        /// throw from XmlDocument.Load.
        /// </summary>
        public ServerSettings()
        {
            LoadSettingsFromFile();
            ThrottlingSettings = new Throttling(this);
        }

        // Create a copy of the current server settings
        public ServerSettings(ServerSettings copy)
        {
            Check.IsNotNull(copy, nameof(copy));

            // Copies each entry into this instance's own case-insensitive dictionary without
            // rereading the file, so a setter called later on either object leaves the other
            // unchanged.
            foreach (var key in copy._settings.Keys)
            {
                _settings[key] = copy._settings[key];
            }
            // Bound to the copy, so throttling values follow the copied dictionary rather than the
            // source.
            ThrottlingSettings = new Throttling(this);
        }

        private void LoadSettingsFromFile()
        {
            // The file is found next to the executing assembly's location, not in the working
            // directory.
            var assemblyPath = new FileInfo(Assembly.GetExecutingAssembly().Location);

            var configFilePath = Path.Combine(assemblyPath.Directory.FullName, "Settings.xml");

            LoadSettingsFromFile(configFilePath);
        }

        private void LoadSettingsFromFile(string settingsFile)
        {
            lock (_settingsLock)
            {
                var doc = new XmlDocument();
                doc.Load(settingsFile);

                // Every element named Setting anywhere in the document is taken, whatever its
                // parent.
                var settings = doc.GetElementsByTagName("Setting");

                foreach (XmlNode node in settings)
                {
                    // A Setting element lacking a Key or Value attribute makes the attribute
                    // indexer return null and this line throw NullReferenceException, ending the
                    // load.
                    var key = node.Attributes["Key"].Value;
                    var value = node.Attributes["Value"].Value;
                    // Assignment rather than Add, so a repeated key overwrites instead of throwing
                    // and the last occurrence wins.
                    _settings[key] = value;
                }
            }
        }

        public ServiceNames? ForceServiceFailures
        {
            // Null when the key is absent or its value names no ServiceNames member; the parse
            // ignores case.
            get { return GetEnumSetting<ServiceNames>(Constants.ForceServiceFailures); }
        }

        public FusionEnvironment FusionDriveEnvironment
        {
            get { return GetEnumSetting(Constants.FusionDriveEnvironment, FusionEnvironment.Unknown); }
        }

        public ServerEnvironment Environment
        {
            get
            {
                // Staging is the fallback when the setting is absent or does not parse.
                return GetEnumSetting(Constants.Environment, ServerEnvironment.Staging);
            }
        }

        public string WipPath
        {
            get { return GetSetting(Constants.WipPath); }
        }

        public Uri WipUri
        {
            get
            {
                // No separator is inserted, so the slash between base and path has to come from
                // one of the two settings. If both are absent the result is an empty string and
                // the Uri constructor throws.
                return new Uri(ApigeeUri + WipPath);
            }
        }

        public string A360Path => GetSetting(Constants.A360Path);

        public Uri A360Uri
        {
            get
            {
                return new Uri(this.ApigeeUri + this.A360Path);
            }
        }

        public string DerivativePath => GetSetting(Constants.DerivativePath);

        public Uri DerivativeUri => new Uri(this.ApigeeUri + this.DerivativePath);

        public string ApigeeUri => GetSetting(Constants.ApigeeUri);

        /// <summary>
        /// Combines the SwitchboardServiceURI and SwitchboardPath settings with the same
        /// unseparated concatenation as WipUri.
        /// </summary>
        public Uri SwitchboardServiceUri => new Uri(GetSetting(Constants.SwitchboardServiceUri) + GetSetting(Constants.SwitchboardPath));

        public string OxygenUri => GetSetting(Constants.OxygenUri);

        public string A360BrowserUri
        {
            get { return GetSetting(Constants.A360BrowserUri); }
            // DisallowNull only informs nullable analysis; the setter stores the value as given,
            // replacing any file value for this instance.
            [param: DisallowNull]
            set { _settings[Constants.A360BrowserUri] = value; }
        }

        public string AutodeskDriveBrowserUriPrefix
        {
            // Falls back to "drive" when the key is absent.
            get { return GetSetting(Constants.AutodeskDriveBrowserURIPrefix, "drive"); }
        }

        public string OssUri
        {
            get { return GetSetting(Constants.OssUri); }
        }

        public string DirectS3ApiBase
        {
            // Unlike most string settings here, absence throws InvalidOperationException instead
            // of returning null.
            get { return GetSetting(Constants.DirectS3ApiBase) ?? throw new InvalidOperationException($"{ Constants.DirectS3ApiBase } setting was unexpectedly null"); }
        }

        public string DirectS3ApiPath
        {
            get { return GetSetting(Constants.DirectS3ApiPath) ?? throw new InvalidOperationException($"{ Constants.DirectS3ApiPath } setting was unexpectedly null"); }
        }

        public string FusionHubUri
        {
            get { return GetSetting(Constants.FusionHubUri); }
            [param: DisallowNull]
            set { _settings[Constants.FusionHubUri] = value; }
        }

        public string DriveMicroserviceUri => GetSetting(Constants.DriveMicroserviceUri);

        public int UploadChunkSizeBytes
        {
            get
            {
                // The default 2097152 bytes is 2 MiB, that is 2 × 1024 × 1024.
                return Convert.ToInt32(
                    GetSetting(Constants.UploadChunkSizeBytes, "2097152"), CultureInfo.InvariantCulture);
            }
        }

        public int Timeout
        {
            get
            {
                return Convert.ToInt32(
                    GetSetting(Constants.Timeout, "0"), CultureInfo.InvariantCulture);
            }
        }

        public int OssThreads
        {
            get
            {
                return Convert.ToInt32(
                    GetSetting(Constants.OssThreads, "4"), CultureInfo.InvariantCulture);
            }
        }

        public int MaxUploadTimeoutSeconds
        {
            // These use Convert, so a non-numeric value throws, whereas the bool and int
            // GetSetting overloads below fall back to their default.
            get { return Convert.ToInt32(GetSetting(Constants.MaxUploadTimeoutSeconds, "60"), CultureInfo.InvariantCulture); }
        }

        public int MaxUploadRetry
        {
            get { return Convert.ToInt32(GetSetting(Constants.MaxUploadRetry, "4"), CultureInfo.InvariantCulture); }
        }

        public bool AllowUploadUnderRoot
        {
            // Only a value bool.TryParse accepts, such as "true" or "False", changes the result;
            // anything else reads as false.
            get { return GetSetting(Constants.AllowUploadUnderRoot, false); }
        }

        public string BlockUploadFileExtensions
        {
            // An empty string, not null, when the key is absent.
            get { return GetSetting(Constants.BlockUploadFileExtensions, ""); }
        }

        public int HubRefreshInterval
        {
            // Default 15, which is also returned when the value is not an integer instead of
            // throwing.
            get { return GetSetting(Constants.HubRefreshInterval, 15); }
        }

        public string SwitchEnvironmentExe
        {
            get { return GetSetting(Constants.SwitchEnvironmentExe); }
        }

        /// <summary>
        /// Null rather than a default when absent or not an integer, so callers can tell an unset
        /// value from a configured one.
        /// </summary>
        public int? SystemNetServicePointManagerDefaultConnectionLimit => GetSettingAsInt(Constants.SystemNetServicePointManagerDefaultConnectionLimit);

        /// <summary>
        /// Key not listed in Constants; false when absent or unparseable.
        /// </summary>
        public bool UseSoc2Staging => GetSetting("FeatureFlag.UseSoc2Staging", false);

        /// <summary>
        /// Created in each constructor and tied to that instance's dictionary.
        /// </summary>
        public IThrottlingSettings ThrottlingSettings { get; }

        #region Utility methods

        private string GetSetting(string settingName)
        {
            // TryGetValue leaves value null on a miss, so absence yields null rather than an
            // exception.
            _settings.TryGetValue(settingName, out var value);

            return value;
        }

        // The following methods incorporate default values.  This is an implementation detail and is private.
        private string GetSetting(string settingName, string defaultValue)
        {
            // Only absence substitutes the default; a present empty string is returned as is.
            return GetSetting(settingName) ?? defaultValue;
        }

        private bool GetSetting(string settingName, bool defaultValue)
        {
            var strValue = GetSetting(settingName);
            // Here an empty value also counts as absent, unlike the string overload.
            if (string.IsNullOrEmpty(strValue))
                return defaultValue;

            if (!bool.TryParse(strValue, out var boolValue))
                return defaultValue;

            return boolValue;
        }

        private int GetSetting(string settingName, int defaultValue)
        {
            var strValue = GetSetting(settingName);
            if (string.IsNullOrEmpty(strValue))
                return defaultValue;

            // Invariant culture with NumberStyles.Integer allows a sign and surrounding whitespace
            // but no group separators, so "1,000" falls back to the default.
            if (!int.TryParse(strValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var intValue))
                return defaultValue;

            return intValue;
        }

        private int? GetSettingAsInt(string settingName)
        {
            var strValue = GetSetting(settingName);
            if (string.IsNullOrEmpty(strValue))
                return null;

            if (!int.TryParse(strValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var intValue))
                return null;

            return intValue;
        }
        /// <summary>
        /// Enum.TryParse with ignoreCase true, so "production" matches Production; it also accepts
        /// numeric strings, so "7" parses even where no member has that value.
        /// </summary>
        private T GetEnumSetting<T>(string settingName, T defaultValue) where T : struct
        {
            T setting = defaultValue;
            if (_settings.TryGetValue(settingName, out var value) && Enum.TryParse<T>(value, true, out var parsedValue))
            {
                setting = parsedValue;
            }

            return setting;
        }

        private T? GetEnumSetting<T>(string settingName) where T : struct
        {
            // Same parse as the overload above, but absence or a failed parse gives null instead
            // of a default.
            T? result = null;
            if (_settings.TryGetValue(settingName, out var value) && Enum.TryParse<T>(value, true, out var parsedValue))
            {
                result = parsedValue;
            }
            return result;
        }

        #endregion
    }
}
