/*
 * Builds a DELETE request on the data of a blob in BucketName, addressed by SHA1Hash rather than
 * by object key; a null hash concatenates as an empty path segment.
 */
using Autodesk.Model.Results;
using Newtonsoft.Json;

namespace Autodesk.Data.Model
{
    public class DeleteSignatureAndPatchParameter : ParameterBase
    {
        public string SHA1Hash;

        #region CTor
        public DeleteSignatureAndPatchParameter()
            : base()
        {}
        #endregion

        #region Properties
        public override string EndpointAddress
        {
            get
            {
                return OSSEndpointInfo.APIEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets/" + BucketName + "/blobs/" + this.SHA1Hash + "/data";
            }
        }

        public override string HttpMethod{get { return "DELETE"; }}
        #endregion

    }
}
