/*
 * Pairs a format tag with a payload string and converts the pair to and from JSON. Deserialize
 * rejects null or whitespace input, and it passes the parsed object to GetNonNullOrThrow instead
 * of returning it unchecked.
 */
using System.Diagnostics.CodeAnalysis;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Newtonsoft.Json;
using Autodesk.Common.Exceptions;

namespace Melvitia.RemoteFileSystem.L2FS
{
    public sealed class MetaData : IMetaData
    {
        [JsonConstructor]
        public MetaData(MetaDataFormat format, string data)
        {
            Format = format;
            Data = data;
        }

        public MetaDataFormat Format { get; }

        public string Data { get; }

        public string Serialize()
        {
            // Format and Data are written together, which gives the shape that Deserialize reads
            // back.
            return JsonConvert.SerializeObject(this);
        }

        public static IMetaData Deserialize(string metaData)
        {
            Check.IsNotNullOrWhitespace(metaData, nameof(metaData));
            return JsonConvert.DeserializeObject<MetaData>(metaData).GetNonNullOrThrow("result");
        }
    }
}
