/*
 * Builds a DELETE request whose URL is the buckets route of the API endpoint followed by
 * BucketName, addressing the whole bucket.
 */
using Autodesk.Model.Results;

namespace Autodesk.Data.Model
{
    public class DeleteBucketParameter : ParameterBase
    {
        public DeleteBucketParameter()
            : base()
        { }

        public override string EndpointAddress
        {
            get { return OSSEndpointInfo.APIEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets/" + BucketName; }
        }

        public override string HttpMethod
        {
            get { return "DELETE"; }
        }

    }

}
