/*
 * Holds the status, progress, role, URN and advanced options id read from one manifest JSON
 * object. Parse scans only the object's direct properties, once, and nested objects are not
 * searched. Each field comes from the first property whose name matches ignoring case and whose
 * value is a JSON string.
 */
using System;
using System.Linq;
using Melvitia.Common.Utilities.ExtensionMethods;
using Newtonsoft.Json.Linq;

namespace Melvitia.Derivative.Workflows.Models
{
    /// <summary>
    /// analogue of ManifestItem but simplified
    /// </summary>
    public sealed class DesignManifestItem
    {
        public DesignManifestItem(string? status, string? progress, string? role, string? urn, string? optionsKey)
        {
            Status = status;
            Progress = progress;
            Role = role;
            Urn = urn;
            OptionsKey = optionsKey;
        }

        /// <summary>
        /// Status of manifest item: success, pending, failed
        /// </summary>
        public string? Status { get; }

        /// <summary>
        /// Generation progress, can be from 0% to 100%
        /// </summary>
        public string? Progress { get; }

        /// <summary>
        /// Role, one of: 
        /// thumbnail,
        /// graphics,
        /// raas,
        /// lineage,
        /// interferencedetection,
        /// preview,
        /// sharedproperties,
        /// bubble,
        /// manifest,
        /// validation,
        /// extracteddata,
        /// ese,
        /// property,
        /// resourceextractionjson
        /// </summary>
        public string? Role { get; }

        public string? Urn { get; }
        public string? OptionsKey { get; }
        
        /// <summary>
        /// Returns null only for a null input; an object with none of these properties still yields
        /// an item whose fields are all null.
        /// </summary>
        public static DesignManifestItem? Parse(JObject? jsonObject)
        {
            if (jsonObject == null)
                return null;
   
            string? status = null;
            string? progress = null;
            string? role = null;
            string? urn = null;
            string? adOptsId = null;
        
            var properties = jsonObject.Properties();
            foreach (var jToken in properties)
            {
                var jTokenProperty = jToken;
             
                // Each field is set only while it is still null, so with names that differ only in
                // case, such as Status then status, the first string-valued one wins. A non-string
                // value, such as a numeric progress, is skipped and leaves the field null.
                if (status == null)
                    status = GetStringValueIfMatch(jTokenProperty, "status");

                if (progress == null)
                    progress = GetStringValueIfMatch(jTokenProperty, "progress");

                if (role == null)
                    role = GetStringValueIfMatch(jTokenProperty, "role");

                if (urn == null)
                    urn = GetStringValueIfMatch(jTokenProperty, "urn");

                // The JSON name advanced_options_id feeds OptionsKey, which DesignManifestParser
                // compares with its optionsIdentifier filter.
                if (adOptsId == null)
                    adOptsId = GetStringValueIfMatch(jTokenProperty, "advanced_options_id");
            }

            return new DesignManifestItem(status, progress, role, urn, adOptsId);
        }
        private static string? GetStringValueIfMatch(JProperty propToken, string name)
        {
            return propToken.GetPropertyValueIfMatch<string>(name, JTokenType.String);
        }
    }
}
