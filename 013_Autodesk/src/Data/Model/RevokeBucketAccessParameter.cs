/*
 * Builds a POST to a bucket's revoke route whose body is {"revoke": [...]}, with each
 * ServiceObject serialized as an object holding only authId; the default empty array sends
 * {"revoke":[]}.
 */
using Autodesk.Model.Results;
using Newtonsoft.Json;

namespace Autodesk.Data.Model
{
    public class RevokeBucketAccessParameter : SendDataParameterBase
    {
        public ServiceObject[] ServiceIDs = new ServiceObject[0];
      
        public RevokeBucketAccessParameter()
            : base()
        {}

        public override string EndpointAddress
        {
            get { return OSSEndpointInfo.APIEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets/" + BucketName + "/revoke"; }
        }


        public override string DataToSend
        {
            get { return "{\"revoke\":" + JsonConvert.SerializeObject(ServiceIDs) + "}"; }
        }

        public class ServiceObject
        {
            public string authId;
        }
    }
}
