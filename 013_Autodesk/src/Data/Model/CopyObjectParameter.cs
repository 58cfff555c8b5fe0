/*
 * Builds a PUT request that copies SourceObjectKey to DestinationObjectKey within BucketName; the
 * path is bucket, source key, then copyto and the destination key.
 */
namespace Autodesk.Data.Model
{
    public class CopyObjectParameter : ParameterBase
    {
        public string SourceObjectKey;
        public string DestinationObjectKey;


        public override string HttpMethod
        {
            get { return "PUT"; }
        }

        public override string EndpointAddress
        {
            get { return OSSEndpointInfo.APIEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets/" + BucketName + "/objects/" + SourceObjectKey + "/copyto/" + DestinationObjectKey; }
        }
    }
}
