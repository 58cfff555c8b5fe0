using Autodesk.Model.Results;

namespace Autodesk.Data.Model
{
    /// <summary>
    /// Restores a deleted object; the key goes into the path without escaping.
    /// </summary>
    public class UndeleteObjectParameter : ParameterWithObjectKey
    {
        public UndeleteObjectParameter()
            : base()
        { }


        public override string HttpMethod
        {
            get { return "POST"; }
        }

        public override string EndpointAddress
        {
            get { return OSSEndpointInfo.APIEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets/" + BucketName + "/objects/" + ObjectKey + "/undelete"; }
        }
    }
}
