using System;
using System.Text;
using Autodesk.Common.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Melvitia.RemoteFileSystem.Common.PermanentIds
{
    /// <summary>
    /// Writes and reads permanent ids: the base64 text of the JSON of a <see cref="PermanentIdWrapper"/>
    /// ({"type": ..., "pid": {...}}). Reading never throws: an id that can't be read is logged and
    /// given as null.
    /// </summary>
    public static class PermanentIdUtilities
    {
        public const string FileType = "urn:pid:file:1";

        public const string FolderType = "urn:pid:folder:1";

        public const string PermanentIdTypeFile = FileType;

        public const string PermanentIdTypeFolder = FolderType;

        public static string GeneratePermanentIdFromWrapper(PermanentIdWrapper wrapper)
        {
            var json = JsonConvert.SerializeObject(wrapper, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        }

        /// <summary>The kind of the permanent id and its content, or null when it is no permanent id.</summary>
        public static (string Type, JToken PId)? ParsePermanentId(string permanentId, ILogger logger)
        {
            try
            {
                var wrapper = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(permanentId)));
                var type = wrapper.Value<string>("type");
                var pid = wrapper["pid"];
                if (string.IsNullOrEmpty(type) || pid == null || pid.Type != JTokenType.Object)
                {
                    logger.Log(LogType.Error, "Permanent ID {PermanentId} has no type or content", permanentId);
                    return null;
                }

                return (type!, pid);
            }
            catch (Exception ex) when (ex is FormatException || ex is JsonException || ex is ArgumentException || ex is InvalidCastException)
            {
                logger.Log(LogType.Error, "Permanent ID {PermanentId} can't be read: {Error}", permanentId, ex.Message);
                return null;
            }
        }

        public static FilePermanentId? DeserializeAndValidateFilePermanentId(this JToken permanentId, ILogger logger)
            => DeserializeAndValidate<FilePermanentId>(permanentId, logger, p => p.FileUrn);

        public static FolderPermanentId? DeserializeAndValidateFolderPermanentId(this JToken permanentId, ILogger logger)
            => DeserializeAndValidate<FolderPermanentId>(permanentId, logger, p => p.FolderUrn);

        public static ProjectPermanentId? DeserializeAndValidateProjectPermanentId(this JToken permanentId, ILogger logger)
            => DeserializeAndValidate<ProjectPermanentId>(permanentId, logger, p => p.RootFolderUrn);

        /// <summary>Whether the id names the hub and project that the data-management service needs.</summary>
        public static bool ValidateBIMExtraIds(BasePermanentId permanentId, ILogger logger)
        {
            if (string.IsNullOrEmpty(permanentId.BimAccountId) || string.IsNullOrEmpty(permanentId.BimProjectId))
            {
                logger.Log(LogType.Error, "Permanent ID of type {Type} lacks its hub or project", permanentId.GetType().Name);
                return false;
            }

            return true;
        }

        private static T? DeserializeAndValidate<T>(JToken permanentId, ILogger logger, Func<T, string?> itemId)
            where T : BasePermanentId
        {
            T? result;
            try
            {
                result = permanentId.ToObject<T>();
            }
            catch (JsonException ex)
            {
                logger.Log(LogType.Error, "Permanent ID content can't be read as {Type}: {Error}", typeof(T).Name, ex.Message);
                return null;
            }

            if (result == null || string.IsNullOrEmpty(itemId(result)) || string.IsNullOrEmpty(result.ProjectId))
            {
                logger.Log(LogType.Error, "Permanent ID content of type {Type} lacks its item or project", typeof(T).Name);
                return null;
            }

            return result;
        }
    }
}
