/*
 * Turns downloaded update XML into an UpdateConfiguration and picks the version rule that applies
 * to the running build. FromInternetFileUpdate maps a failed download to a status. Otherwise it
 * deserializes the main and optional localized documents, expands {Name} placeholders, parses each
 * rule's range and state, and validates the result. Any exception becomes an instance with Status
 * Error and the exception in Error instead of propagating. GetVersionRule then relies on the
 * VersionRange values set during expansion and on each rule's conditions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Utilities;
using Melvitia.Common.Utilities;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Common.Utilities.Net;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Applications.Tray.Updates
{
    [Serializable()]
    [XmlRoot("UpdateInformation")]
    public class UpdateConfiguration
    {
        /// <summary>
        /// These are internal, so XmlSerializer neither reads nor writes them;
        /// FromInternetFileUpdate sets them to report how loading went.
        /// </summary>
        internal Exception Error { get; set; }
        internal UpdateConfigurationStatus Status { get; set; }

        [XmlArray]
        [XmlArrayItem(typeof (Constant))]
        public List<Constant> Constants { get; set; }

        [XmlArray]
        [XmlArrayItem("String", typeof (StringResource))]
        public List<StringResource> StringTable { get; set; }

        [XmlElement]
        public ForceOfflineRecovery ForceOfflineRecovery { get; set; }

        [XmlArray]
        [XmlArrayItem(typeof (VersionRule))]
        public List<VersionRule> VersionRules { get; set; }

        /// <summary>
        /// Returns the first rule in document order whose range contains currentVersion and whose
        /// conditions all hold, or null if none does. Each bound is inclusive or exclusive
        /// according to its flag: with 1.0 included and 2.0 excluded, 1.0 and 1.5 match but 2.0
        /// does not. VersionRange is filled only by ExpandConstants.
        /// </summary>
        public VersionRule GetVersionRule(Version currentVersion)
        {
            Check.IsNotNull(currentVersion, "currentVersion");
            Check.IsNotNull(VersionRules, "VersionRules");

            foreach (VersionRule rule in VersionRules)
            {
                Check.IsNotNull(rule.VersionRange, "VersionRange");

                // Conditions are evaluated only after both bounds pass, so connector handlers are
                // not queried for rules outside the range.
                if ((rule.VersionRange.IsMinVersionIncluded
                    ? currentVersion >= rule.VersionRange.MinVersion
                    : currentVersion > rule.VersionRange.MinVersion)
                    &&
                    (rule.VersionRange.IsMaxVersionIncluded
                        ? currentVersion <= rule.VersionRange.MaxVersion
                        : currentVersion < rule.VersionRange.MaxVersion)
                    && ConditionsSatisfied(rule.Conditions))
                {
                    return rule;
                }
            }

            return null;
        }

        /// <summary>
        /// A rule without conditions always applies; otherwise All stops at the first unsatisfied
        /// condition.
        /// </summary>
        private static bool ConditionsSatisfied(IList<VersionRuleCondition> conditions)
        {
            if (conditions == null || !conditions.Any())
            {
                return true;
            }

            return conditions.All((c) => c.IsConditionSatisfied());
        }

        /// <summary>
        /// Apart from the null check on updateArgs, failures are returned rather than thrown, as an
        /// instance whose Status and Error describe them.
        /// </summary>
        internal static UpdateConfiguration FromInternetFileUpdate(DownloadCompleteEventArgs updateArgs,
            DownloadedFileInformation localizedFile)
        {
            Check.IsNotNull(updateArgs, "updateArgs");

            // No-connection and signature failures stay distinguishable; every other download
            // result becomes a generic Error.
            if (updateArgs.Result != DownloadFileResult.Success)
            {
                var failedDownload = new UpdateConfiguration {Error = updateArgs.Error};
                failedDownload.Status = updateArgs.Result switch
                {
                    DownloadFileResult.NoInternetConnection => UpdateConfigurationStatus.NoInternetConnection,
                    DownloadFileResult.SignatureValidationFailed => UpdateConfigurationStatus.SignatureValidationFailed,
                    _ => UpdateConfigurationStatus.Error,
                };
                return failedDownload;
            }

            // A missing or failed localized file leaves this empty, which deserializes to a blank
            // configuration, so only the main file's strings apply.
            var localizedXml = string.Empty;

            if (localizedFile != null && localizedFile.Result == DownloadFileResult.Success)
            {
                localizedXml = localizedFile.FileContents;
            }

            try
            {
                var updateDocAfterDeserialization = RetrieveUpdateInformationFromXmlDocument(
                    updateArgs.FileContents,
                    localizedXml);

                // An empty VersionRules list passes expansion and validation, so this check is
                // what rejects a document with no rules.
                if (updateDocAfterDeserialization?.VersionRules == null ||
                    !updateDocAfterDeserialization.VersionRules.Any())
                {
                    throw new InvalidOperationException(
                        "The updater file contents are invalid. No version rules were detected.");
                }

                return updateDocAfterDeserialization;
            }
            catch (Exception ex)
            {
                // XmlSerializer reports malformed XML as an InvalidOperationException wrapping an
                // XmlException. Only that case is rewrapped as ExpectedException; other errors are
                // kept as they are.
                if (ex is InvalidOperationException && (ex.InnerException is System.Xml.XmlException))
                {
                    ex = new ExpectedException(ex.Message, ex);
                }

                return new UpdateConfiguration
                {
                    Status = UpdateConfigurationStatus.Error, 
                    Error = ex
                };
            }
        }

        /// <summary>
        /// Expansion must come before validation, because it fills State and VersionRange and
        /// resolves the placeholders in the URLs and labels that validation checks. Success is set
        /// only when both finish without throwing.
        /// </summary>
        private static UpdateConfiguration RetrieveUpdateInformationFromXmlDocument(string xmlDoc,
            string localizedXml)
        {
            UpdateConfiguration updateInfo = DeserializeUpdateConfiguration(xmlDoc);
            UpdateConfiguration localizedInfo = DeserializeUpdateConfiguration(localizedXml);

            ExpandConstants(updateInfo, localizedInfo);
            ValidateUpdateInfo(updateInfo);

            updateInfo.Status = UpdateConfigurationStatus.Success;

            return updateInfo;
        }

        /// <summary>
        /// Null or empty input yields an empty configuration instead of a serializer error. Missing
        /// Constants and StringTable become empty lists so ExpandConstants can enumerate them.
        /// VersionRules and ForceOfflineRecovery are left as read.
        /// </summary>
        private static UpdateConfiguration DeserializeUpdateConfiguration(string xmlDoc)
        {
            UpdateConfiguration updateInfo;

            if (!string.IsNullOrEmpty(xmlDoc))
            {
                var serializer = new XmlSerializer(typeof (UpdateConfiguration));

                using (TextReader reader = new StringReader(xmlDoc))
                {
                    updateInfo = (UpdateConfiguration) serializer.Deserialize(reader);
                }
            }
            else
            {
                updateInfo = new UpdateConfiguration();
            }

            updateInfo.Constants ??= new List<Constant>();
            updateInfo.StringTable ??= new List<StringResource>();

            return updateInfo;
        }

        /// <summary>
        /// Builds one case-insensitive placeholder dictionary and rewrites each rule and the
        /// ForceOfflineRecovery texts in place. Later writes win: constants, then the main string
        /// table, then the localized string table, then NewGuid and ProductName, which the XML
        /// therefore cannot override. ToDictionary throws on constant names that differ only in
        /// case. The localized document contributes only its string table.
        /// </summary>
        internal static void ExpandConstants(UpdateConfiguration updateInfo, UpdateConfiguration localizedInfo)
        {
            Check.IsNotNull(updateInfo, "updateInfo");

            var constants = updateInfo.Constants.ToDictionary(
                c => c.Name,
                c => c.Value,
                StringComparer.OrdinalIgnoreCase);

            updateInfo.StringTable.ForEach(x => constants[x.Name] = x.Value);
            localizedInfo?.StringTable.ForEach(x => constants[x.Name] = x.Value);

            // One GUID is generated per call, so every {NewGuid} in the document expands to the
            // same value.
            constants["NewGuid"] = Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture);
            constants["ProductName"] = TrayConfigurationSettings.ProductNameWithRing;

            foreach (VersionRule rule in updateInfo.VersionRules)
            {
                // The range text is expanded before parsing, so the Range attribute may refer to
                // constants.
                rule.VersionRangeString = ExpandString(rule.VersionRangeString, constants);
                rule.VersionRange = VersionRange.Parse(rule.VersionRangeString);
                rule.Title = ExpandString(rule.Title, constants);
                rule.Message = ExpandString(rule.Message, constants);
                rule.AdditionalInformationButtonLabel = ExpandString(rule.AdditionalInformationButtonLabel, constants);
                rule.AdditionalInformationContent = ExpandString(rule.AdditionalInformationContent, constants);
                rule.DownloadButtonLabel = ExpandString(rule.DownloadButtonLabel, constants);
                rule.DownloadUrl = ExpandString(rule.DownloadUrl, constants);

                VersionState state;

                // This TryParse overload is case-sensitive; an unknown or missing State aborts the
                // whole load through the exception below.
                if (Enum.TryParse(rule.StateAsString, out state))
                {
                    rule.State = state;
                }
                else
                {
                    throw new InvalidCastException("The updater XML file is invalid. '" + rule.StateAsString +
                                                   "' is an illegal value.");
                }
            }

            if (updateInfo.ForceOfflineRecovery != null)
            {
                updateInfo.ForceOfflineRecovery.Message = ExpandString(updateInfo.ForceOfflineRecovery.Message,
                    constants);
                updateInfo.ForceOfflineRecovery.Title = ExpandString(updateInfo.ForceOfflineRecovery.Title,
                    constants);
                updateInfo.ForceOfflineRecovery.AdditionalInformationButtonLabel =
                    ExpandString(updateInfo.ForceOfflineRecovery.AdditionalInformationButtonLabel, constants);
                updateInfo.ForceOfflineRecovery.AdditionalInformationContent =
                    ExpandString(updateInfo.ForceOfflineRecovery.AdditionalInformationContent, constants);
                updateInfo.ForceOfflineRecovery.DownloadButtonLabel =
                    ExpandString(updateInfo.ForceOfflineRecovery.DownloadButtonLabel, constants);
                updateInfo.ForceOfflineRecovery.DownloadUrl = ExpandString(updateInfo.ForceOfflineRecovery.DownloadUrl,
                    constants);
            }
        }

        /// <summary>
        /// The lazy pattern captures the shortest text inside each brace pair, so "{A} and {B:x}"
        /// yields ["A", "B:x"].
        /// </summary>
        private static IList<string> GetParamsToExpand(string value)
        {
            Regex constRegex = new Regex(@"\{(.+?)\}");

            return
                constRegex.Matches(value)
                    .Cast<Match>()
                    .Select((match) => match.Groups[1].Value)
                    .ToList();
        }

        /// <summary>
        /// Replaces each {key} with its dictionary value and then expands the result again, so
        /// values may contain placeholders themselves. Recursion ends when no brace pair is left,
        /// and a null format returns null. With constant Ver=2.1 and string Title="Update to
        /// {Ver}", the text "{Title}" becomes "Update to {Ver}" and then "Update to 2.1".
        /// </summary>
        public static string ExpandString(string format, IDictionary<string, string> values)
        {
            if (format == null)
            {
                return null;
            }

            IList<string> paramList = GetParamsToExpand(format);

            if (!paramList.Any())
            {
                return format;
            }

            try
            {
                return ExpandString(paramList.Aggregate(format, (current, key) =>
                {
                    // A colon after the first character splits the placeholder: the text before it
                    // is the dictionary key, and the text after it becomes the format specifier of
                    // a composite format item. A key that starts with a colon is looked up whole.
                    int colonPos = key.IndexOf(':');
                    
                    return current.Replace(
                        "{" + key + "}",
                        colonPos > 0
                        ? string.Format(CultureInfo.InvariantCulture, "{0:" + key.Substring(colonPos + 1) + "}", values[key.Substring(0, colonPos)])
                        : values[key].ToString(CultureInfo.InvariantCulture));
                }), values);
            }
            catch (KeyNotFoundException e)
            {
                // Rethrown with the unexpanded text so the failing setting can be identified,
                // keeping the original as inner exception.
                throw new KeyNotFoundException("The updater configuration setting '" + format +
                                               "' contained constants that were not in the dictionary or string table)", e);
            }
        }

        /// <summary>
        /// Enforces rules that the XML schema cannot express and throws InvalidOperationException
        /// at the first violation, which FromInternetFileUpdate turns into an Error status.
        /// </summary>
        internal static void ValidateUpdateInfo(UpdateConfiguration updateInfo)
        {
            Check.IsNotNull(updateInfo, "updateInfo");
            Check.IsNotNull(updateInfo.VersionRules, "VersionRules");
            Check.IsNotNull(updateInfo.ForceOfflineRecovery, "ForceOfflineRecovery");

            if (string.IsNullOrWhiteSpace(updateInfo.ForceOfflineRecovery.Title)) 
            { 
                throw new InvalidOperationException("The ForceOfflineRecovery section must have a Title component");
            }

            foreach (VersionRule rule in updateInfo.VersionRules)
            {
                // Every state except ForceUpdate needs an interval of at least 1 second; a missing
                // element deserializes as 0 and fails here.
                if (rule.State != VersionState.ForceUpdate && rule.UpdateCheckFrequencySeconds < 1)
                {
                    throw new InvalidOperationException(string.Format("The next update interval is an invalid value: {0}",
                        rule.UpdateCheckFrequencySeconds));
                }

                if ((!string.IsNullOrWhiteSpace(rule.DownloadButtonLabel) && string.IsNullOrWhiteSpace(rule.DownloadUrl)) ||
                    (!string.IsNullOrWhiteSpace(rule.DownloadUrl) && string.IsNullOrWhiteSpace(rule.DownloadButtonLabel)))
                {
                    throw new InvalidOperationException("The Download button requires both a label and a URL");
                }

                if (!string.IsNullOrWhiteSpace(rule.DownloadUrl) && !ValidateUrl(rule.DownloadUrl))
                {
                    throw new InvalidOperationException("The DownloadUrl is an invalid URL: " + rule.DownloadUrl);
                }

                if (string.IsNullOrWhiteSpace(rule.Message) && string.IsNullOrWhiteSpace(rule.Title))
                {
                    throw new InvalidOperationException("VersionRule must have either a message or a title");
                }

                // A missing NotifyFingerprint element leaves Guid.Empty, so each rule needs an
                // explicit fingerprint.
                if (Guid.Equals(rule.NotifyFingerprint, Guid.Empty))
                {
                    throw new InvalidOperationException("VersionRule must have a notification fingerprint");
                }
            }
        }

        internal static bool ValidateUrl(string url)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                return ValidateUri(uri);
            }

            return false;
        }

        internal static bool ValidateUri(Uri uri)
        {
            if (uri == null)
            {
                return false;
            }

            if (uri.IsFile)
            {
                return Path.GetExtension(uri.OriginalString).Equals(".xml", StringComparison.OrdinalIgnoreCase);
            }

            return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
        }

        /// <summary>
        /// XmlSerializer requires a public parameterless constructor.
        /// </summary>
        public UpdateConfiguration()
        {
        }
    }

    [Serializable]
    public class Constant
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }

    [Serializable]
    public class StringResource
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }

    [Serializable]
    public class ForceOfflineRecovery
    {
        [XmlElement]
        public string Title { get; set; }

        [XmlElement]
        public string Message { get; set; }
        
        [XmlElement]
        public string AdditionalInformationButtonLabel { get; set; }

        [XmlElement]
        public string AdditionalInformationContent { get; set; }

        [XmlElement]
        public string DownloadButtonLabel { get; set; }

        [XmlElement]
        public string DownloadUrl { get; set; }
    }

    /// <summary>
    /// Range and State are read as text, and ExpandConstants converts them into VersionRange and
    /// State, which XmlSerializer ignores. A freshly deserialized rule therefore has neither set.
    /// </summary>
    [Serializable]
    public class VersionRule
    {
        [XmlAttribute("Range")]
        public string VersionRangeString { get; set; }

        [XmlIgnore]
        public VersionRange VersionRange { get; set; }

        /// <summary>
        /// ConnectorCondition is the only item type declared for the serializer, so it is the only
        /// condition type this array can read.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(typeof (ConnectorCondition))]
        public List<VersionRuleCondition> Conditions { get; set; }

        [XmlElement]
        public string Title { get; set; }

        [XmlElement]
        public string Message { get; set; }

        [XmlElement]
        public int UpdateCheckFrequencySeconds { get; set; }

        [XmlElement]
        public int NotifyFrequencyMinutes { get; set; }

        [XmlElement]
        public int NotifyAutoDismissSeconds { get; set; }

        [XmlElement]
        public Guid NotifyFingerprint { get; set; }

        [XmlElement]
        [System.ComponentModel.DefaultValue(false)]
        public bool NotifyOnRestart { get; set; }

        [XmlElement]
        [System.ComponentModel.DefaultValue(false)]
        public bool AllowNotificationToBeSuppressed { get; set; }

        [XmlElement]
        public string AdditionalInformationButtonLabel { get; set; }

        [XmlElement]
        public string AdditionalInformationContent { get; set; }

        [XmlElement]
        public string DownloadButtonLabel { get; set; }

        [XmlElement]
        public string DownloadUrl { get; set; }

        [XmlElement("State")]
        public string StateAsString { get; set; }

        [XmlIgnore]
        public VersionState State { get; set; }
    }

    /// <summary>
    /// Base for rule conditions; GetVersionRule applies a rule only when every condition returns
    /// true.
    /// </summary>
    public abstract class VersionRuleCondition
    {
        public abstract bool IsConditionSatisfied();
    }
}
