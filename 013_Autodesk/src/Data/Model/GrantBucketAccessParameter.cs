/*
 * Builds a POST to a bucket's grant route with a body of the form {"allow": [...]}, where each
 * ServiceAccessObject becomes an object with authId and access; the default empty array sends an
 * empty list.
 */
using Autodesk.Model.Results;
using Newtonsoft.Json;

namespace Autodesk.Data.Model
{
    public class GrantBucketAccessParameter : SendDataParameterBase
    {
        public ServiceAccessObject[] AllowedServices = new ServiceAccessObject[0];
 
        public GrantBucketAccessParameter()
            : base()
        {} 

        public override string EndpointAddress
        {
            get { return OSSEndpointInfo.APIEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets/" + BucketName + "/grant"; }
        }

        public override string DataToSend
        {
            get { return "{\"allow\":" + JsonConvert.SerializeObject(AllowedServices) + "}"; }
        }
    }
}
