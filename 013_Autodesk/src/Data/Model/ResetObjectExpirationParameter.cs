/*
 * Builds a POST on the resetexpiration route of the object named by BucketName and ObjectKey; the
 * class derives from the key-only base and defines no body.
 */
using Autodesk.Model.Results;

namespace Autodesk.Data.Model
{
    public class ResetObjectExpirationParameter : ParameterWithObjectKey
    {
        public ResetObjectExpirationParameter()
        : base()
        { }


        public override string HttpMethod
        {
            get { return "POST"; }
        }

        public override string EndpointAddress
        {
            get { return OSSEndpointInfo.APIEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets/" + BucketName + "/objects/" + ObjectKey + "/resetexpiration"; }
        }
    }
}
