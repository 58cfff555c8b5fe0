/*
 * Describes a POST to the CDE createdelta route that compares two objects, ObjectName1 and
 * ObjectName2, in one bucket. Reading DataToSend builds a new CreateDeltaObject from the current
 * fields and serializes it with nulls left out. As a result DocumentID, which is never set, and
 * Token, set to null, are absent from the JSON. Progress raises OnProgress unless SupressEvents is
 * true.
 */
using System;
using Autodesk.Model.Results;
using Newtonsoft.Json;
using System.Collections.Generic;
using static Autodesk.Data.OSS;

namespace Autodesk.Data.Model
{
    public class CreateDeltaParameter : SendDataParameterBase
    {

        public string ObjectName1;
        public string ObjectName2;

        public int MaximumAttempts;
        public Signature.PrePostProcess ProcessType;

        public bool PollUsingAPI;

        #region CTor
        public CreateDeltaParameter()
            : base()
        {}
        #endregion

        #region Properties
        public override string EndpointAddress{get { return OSSEndpointInfo.CDEEndpoint + "/cde/api/" + OSSEndpointInfo.CDEVersion + "/createdelta"; }}

        public CreateDeltaObject Object { get { return new CreateDeltaObject(this); } }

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
        /// These two settings and PollUsingAPI stay on the parameter and are not copied into
        /// CreateDeltaObject, so they are not sent in the body.
        /// </summary>
        public int TimeoutInSeconds = 600;
        public int PollIntervalInSeconds = 2;

        public class CreateDeltaObject
        {
            public string DocumentID;
            public string BucketName;
            public int MaximumAttempts;
            public string ObjectName1;
            public string ObjectName2;
            public int BlockSize;
            public string Token;
            public Dictionary<string, string> OSSHeaders;
            public Signature.PrePostProcess ProcessType;

            #region CTor
            public CreateDeltaObject() { }

            public CreateDeltaObject(CreateDeltaParameter objParam)
            {
                // Block size is fixed at 2048 in the body; nothing on the parameter changes it.
                this.BlockSize = 2048;
                this.BucketName = objParam.BucketName;
                this.ObjectName1 = objParam.ObjectName1;
                this.ObjectName2 = objParam.ObjectName2;
                this.MaximumAttempts = objParam.MaximumAttempts;
                this.Token = null;
                // The body holds the parameter's own header dictionary, so headers are serialized
                // as they stand when DataToSend is read.
                this.OSSHeaders = objParam.OSSHeaders;
                this.ProcessType = objParam.ProcessType;
            }
            #endregion
        }
    }

}
