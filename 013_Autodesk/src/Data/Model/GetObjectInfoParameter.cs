/*
 * Builds a GET request for the details of one object, either filled by hand or taken from the
 * first file of an UploadParameter. Setting ProcessType also writes it into the request headers.
 */
using System;
using Autodesk.Model.Results;

namespace Autodesk.Data.Model
{
    public class GetObjectInfoParameter : ParameterWithObjectKey
    {
        #region CTor
        public GetObjectInfoParameter()
            : base()
        {}

        public GetObjectInfoParameter(UploadParameter objUploadParameter)
            : base()
        {
            // The header dictionary is shared with the upload parameter, so a ProcessType set here
            // also shows up in the upload's headers.
            this.OSSHeaders = objUploadParameter.OSSHeaders;
            this.ProxySetting = objUploadParameter.ProxySetting;
            this.BucketName = objUploadParameter.BucketName;
            this.AuthenticationFunction = objUploadParameter.AuthenticationFunction;
            this.OSSEndpointInfo = objUploadParameter.OSSEndpointInfo;
            this.ObjectKey = objUploadParameter.ObjectKey[0];
        }
        #endregion

        #region Properties
        public Signature.PrePostProcess ProcessType
        {
            get
            {
                return m_oProcessType;
            }
            set
            {
                m_oProcessType = value;
                // The enum's integer value is stored as text, e.g. a value of 1 becomes "1"; an
                // existing header is overwritten instead of added, because Add would throw on a
                // duplicate key.
                if (OSSHeaders.ContainsKey("x-ads-delta-processtype"))
                    OSSHeaders["x-ads-delta-processtype"] = Convert.ToString((int)m_oProcessType);
                else
                    OSSHeaders.Add("x-ads-delta-processtype", Convert.ToString((int)m_oProcessType));
            }
        }

        public override string EndpointAddress
        { get { return OSSEndpointInfo.APIEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets/" + BucketName + "/objects/" + ObjectKey + "/details"; } }
        #endregion

        private Signature.PrePostProcess m_oProcessType;
    }

}
