/*
 * Builds a GET request for the details route of the bucket named by BucketName on the API
 * endpoint.
 */
using Autodesk.Model.Results;

namespace Autodesk.Data.Model
{
    public class GetBucketInfoParameter : ParameterBase
    {
        public GetBucketInfoParameter()
            : base()
        {}


        public override string EndpointAddress
        {
            get { return OSSEndpointInfo.APIEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets/" + BucketName + "/details"; }
        }
    }
}
