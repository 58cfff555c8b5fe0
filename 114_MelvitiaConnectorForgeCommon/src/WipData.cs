/*
 * Turns a JSON payload into a WipData whose properties read fields from its fileObject, hubObject
 * and userObject sections and the top-level apiVersion. Parse always returns an instance:
 * malformed input or a missing section leaves the related properties null, and IsDataFormatValid
 * reports whether the four required values arrived.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Melvitia.Connector.Forge.Common
{
    public class WipData
    {
        private FileObject _fileObject;
        private HubObject _hubObject;
        private UserObject _userObject;

        public string ApiVersion { get; private set; }
        public string FileUrn { get => _fileObject?.urn; }
        public string HubId { get => _hubObject?.hubId; }
        public string HubUri { get => _hubObject?.url; }
        public string UserId { get => _userObject?.guid; }
        public string UserEmail { get => _userObject?.userName; }
        /// <summary>
        /// HubId and UserEmail are not needed for validity.
        /// </summary>
        public bool IsDataFormatValid { get => FileUrn != null && HubUri != null && UserId != null && ApiVersion != null; }

        protected WipData() { }

        private void ParseJson(string data)
        {
            // Null for null or unparseable text, in which case every property stays null.
            var jobject = Deserialize<JObject>(data);
            if (jobject == null)
                return;

            ApiVersion = jobject.GetValue("apiVersion", StringComparison.InvariantCulture)?.ToString();
            // Each section is read on its own; a missing key gives a null token and so a null
            // object.
            _fileObject = Deserialize<FileObject>(jobject["fileObject"]);
            _hubObject = Deserialize<HubObject>(jobject["hubObject"]);
            _userObject = Deserialize<UserObject>(jobject["userObject"]);
        }

        private static T Deserialize<T>(object data) where T : class
        {
            T result = (T)default;
            // A token is turned back into JSON text and deserialized again into the target type.
            var dataStr = data?.ToString();
            if (dataStr == null)
                return default;
            try
            {
                // Any exception thrown here is caught below and leaves the result null.
                result = JsonConvert.DeserializeObject<T>(dataStr);
            }
            catch (Exception) { }
            return result;
        }

        public static WipData Parse(string data)
        {
            WipData wipData = new WipData();
            wipData.ParseJson(data);
            return wipData;
        }

        /// <summary>
        /// Property names match the JSON keys of each section.
        /// </summary>
        internal class FileObject
        {
            public string id { get; set; }
            public string lineage { get; set; }
            public string urn { get; set; }
        }

        internal class HubObject
        {
            public string edition { get; set; }
            public string hubId { get; set; }
            public string url { get; set; }
        }

        internal class UserObject
        {
            public string guid { get; set; }
            public string userName { get; set; }
        }
    }
}
