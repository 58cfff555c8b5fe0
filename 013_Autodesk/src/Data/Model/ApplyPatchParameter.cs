/*
 * Describes one POST to the CDE applypatch route. Public fields hold the job settings,
 * EndpointAddress builds the URL from the shared OSSEndpointInfo, and DataToSend serializes a
 * fresh ApplyPatchObject snapshot as the JSON body. The snapshot copies bucket, keys, SHA1,
 * attempt count, headers and process type, so fields must be set before DataToSend is read.
 * Progress forwards to OnProgress subscribers unless SupressEvents is set.
 */
using System;
using Autodesk.Model.Results;
using Newtonsoft.Json;
using System.Collections.Generic;
using static Autodesk.Data.OSS;

namespace Autodesk.Data.Model
{
    public class ApplyPatchParameter : SendDataParameterBase
    {
        public Signature.PrePostProcess ProcessType;
        public int MaximumAttempts;
        public string ObjectKey;
        public string NewObjectName;
        public string NewObjectSHA1;
        public bool PollUsingAPI;

        #region CTor
        public ApplyPatchParameter()
            : base()
        {}
        #endregion

        #region Properties
        public override string EndpointAddress{get { return OSSEndpointInfo.CDEEndpoint + "/cde/api/" + OSSEndpointInfo.CDEVersion + "/applypatch"; }}
        
        /// <summary>
        /// Builds a new snapshot on every read, so later changes to this parameter do not reach a
        /// body that was already built.
        /// </summary>
        public ApplyPatchObject Object { get { return new ApplyPatchObject(this); } }

        /// <summary>
        /// Nulls are dropped, so Token (always null here) and DocumentID (never assigned) are
        /// absent from the body; OSSHeaders is written as a nested JSON object.
        /// </summary>
        public override string DataToSend { get { JsonSerializerSettings settings = new JsonSerializerSettings(); settings.NullValueHandling = NullValueHandling.Ignore; return JsonConvert.SerializeObject(this.Object, settings); } }
        #endregion

        #region Events
        public event EventHandler<OSSEventArgs> OnProgress;

        public void Progress(OSSEventArgs e)
        {
            EventHandler<OSSEventArgs> progressEvent = OnProgress;
            if (progressEvent != null && !this.SupressEvents)
            {
                progressEvent(this, e);
            }
        }
        #endregion

        /// <summary>
        /// These two settings and PollUsingAPI are not copied into ApplyPatchObject, so they never
        /// reach the request body.
        /// </summary>
        public int TimeoutInSeconds = 600;
        public int PollIntervalInSeconds = 2;

        public class ApplyPatchObject
        {
            public string DocumentID;
            public string BucketName;
            public string ObjectName;
            public string NewObjectName;
            public string NewObjectSHA1;
            public int MaximumAttempts;
            public string Token;
            public Dictionary<string, string> OSSHeaders;
            public Signature.PrePostProcess ProcessType;

            #region CTor
            public ApplyPatchObject() { }

            public ApplyPatchObject(ApplyPatchParameter objParam)
            {
                this.BucketName = objParam.BucketName;
                this.ObjectName = objParam.ObjectKey;
                this.NewObjectName = objParam.NewObjectName;
                this.MaximumAttempts = objParam.MaximumAttempts;
                this.Token = null;
                this.OSSHeaders = objParam.OSSHeaders;
                this.NewObjectSHA1 = objParam.NewObjectSHA1;
                this.ProcessType = objParam.ProcessType;
            }
            #endregion
        }


    }

}
