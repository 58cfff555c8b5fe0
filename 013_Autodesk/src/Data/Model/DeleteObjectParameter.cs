/*
 * Builds a DELETE request for one object, addressed as BucketName then ObjectKey under the objects
 * route of the API endpoint, both taken from inherited fields.
 */
using Autodesk.Model.Results;

namespace Autodesk.Data.Model
{
    public class DeleteObjectParameter : ParameterWithObjectKey
    {
        #region CTor
        public DeleteObjectParameter()
            : base()
        { }

        #endregion

        #region Properties
        public override string EndpointAddress{get { return OSSEndpointInfo.APIEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets/" + BucketName + "/objects/" + ObjectKey; }}


        public override string HttpMethod{get { return "DELETE"; }}
        #endregion

    }

}
