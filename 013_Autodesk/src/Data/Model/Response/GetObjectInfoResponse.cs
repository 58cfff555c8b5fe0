/*
 * Describes a stored object's key, hash, size, location, block sizes and deltas, filled either
 * directly by JSON.NET or from a JSON string through the second constructor.
 */
using Newtonsoft.Json;

namespace Autodesk.Data.Model.Response
{
    public class GetObjectInfoResponse
    {
        public string bucketKey;
        public string objectId;
        public string objectKey;
        public string sha1;
        public long size;
        public string contentType;
        public string location;
        public int[] blocksizes;
        public Delta[] deltas;

        public GetObjectInfoResponse() { }

        /// <summary>
        /// Deserializes into a temporary instance and copies all nine fields across, so a new field
        /// must also be added to this copy list.
        /// </summary>
        public GetObjectInfoResponse(string JSON)
        {
            var resp = JsonConvert.DeserializeObject<GetObjectInfoResponse>(JSON);
            this.bucketKey = resp.bucketKey;
            this.objectId = resp.objectId;
            this.objectKey = resp.objectKey;
            this.sha1 = resp.sha1;
            this.size = resp.size;
            this.contentType = resp.contentType;
            this.location = resp.location;
            this.blocksizes = resp.blocksizes;
            this.deltas = resp.deltas;
        }
    }
}
