using System;
using Autodesk.Model.Results;
using Autodesk.Data.Model;
using Newtonsoft.Json;

namespace Autodesk.Data.Model
{
    /// <summary>
    /// Creates a bucket, sending its key, allowed services and policy.
    /// </summary>
    public class CreateBucketParameter : SendDataParameterBase
    {
        /// <summary>
        /// Additional services to be granted access to the bucket. 
        /// </summary>
        public ServiceAccessObject[] AllowedServices = new ServiceAccessObject[0];

        /// <summary>
        /// Describes the policy of the bucket, using a string as specified in <see cref="Policy"/>
        /// </summary>
        public Policy BucketPolicy = Policy.temporary;

        /// <summary>
        /// The enum names are sent as the policy text, so renaming a member changes what is sent.
        /// </summary>
        public enum Policy : int { persistent, transient, temporary };

        #region CTor
        public CreateBucketParameter()
            : base()
        { }
        #endregion


        #region Properties
        public override string EndpointAddress { get { return OSSEndpointInfo.APIEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets"; } }

        public override string DataToSend
        {
            get
            {
                // BucketName is put into the JSON unescaped, so a quote or backslash in it breaks
                // the body.
                return "{ \"bucketKey\":\"" + BucketName + "\", \"allow\":" + JsonConvert.SerializeObject(AllowedServices) + 
                    ", \"policyKey\":\"" + Enum.GetName(typeof(Policy),BucketPolicy) + "\"}";
            }
        }
        #endregion
    }
}
