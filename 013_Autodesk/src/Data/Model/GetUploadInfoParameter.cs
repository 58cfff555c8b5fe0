/*
 * Builds a GET request for an object's upload status under SessionID; with the default empty
 * SessionID the URL ends in a bare status segment.
 */
using Autodesk.Model.Results;

namespace Autodesk.Data.Model
{
    public class GetUploadInfoParameter : ParameterWithObjectKey
    {
        public string SessionID = "";
        public GetUploadInfoParameter()
            : base()
        {}

        public override string EndpointAddress
        { get { return OSSEndpointInfo.APIEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets/" + BucketName + "/objects/" + ObjectKey + "/status/" + SessionID; } }
    }

}
