/*
 * Describes a POST to the CDE createsignature route for one object. It can be filled by hand or
 * built from an UploadParameter, which picks the key of the file that the upload's byte range
 * points to. Each read of DataToSend creates a CreateSignatureObject with a new random DocumentID
 * and a fixed block size, then serializes it with nulls left out. Progress raises OnProgress
 * unless SupressEvents is set.
 */
using System;
using Autodesk.Model.Results;
using System.Collections.Generic;
using Newtonsoft.Json;
using static Autodesk.Data.OSS;


namespace Autodesk.Data.Model
{
    public class CreateSignatureParameter : SendDataParameterBase
    {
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

        public int TimeoutInSeconds = 600;
        public int PollIntervalInSeconds = 2;
        public int MaximumAttempts;
        public string ObjectKey;
        public bool PollUsingAPI;
        public Signature.PrePostProcess ProcessType;

        #region CTor

        public CreateSignatureParameter()
            : base()
        {
        }

        /// <summary>
        /// Shares the upload's header dictionary and reuses its authentication function and
        /// endpoint info; ProcessType, PollUsingAPI and the timeout settings keep their defaults.
        /// </summary>
        public CreateSignatureParameter(UploadParameter objUploadParameter)
           : base()
        {
            this.AuthenticationFunction = objUploadParameter.AuthenticationFunction;
            this.OSSEndpointInfo = objUploadParameter.OSSEndpointInfo;
            this.OSSHeaders = objUploadParameter.OSSHeaders;
            this.BucketName = objUploadParameter.BucketName;
            this.MaximumAttempts = objUploadParameter.MaximumAttempts;
            // With a byte range, the key at ByteRange.FileIndex is used, e.g. FileIndex 2 with
            // keys {a, b, c} gives c; without one, the first key is used, so ObjectKey must hold
            // at least one entry.
            if (objUploadParameter.ByteRange != null)
                this.ObjectKey = objUploadParameter.ObjectKey[objUploadParameter.ByteRange.FileIndex];
            else
                this.ObjectKey = objUploadParameter.ObjectKey[0];
        }


        #endregion

        #region Properties
        public override string EndpointAddress
        { get { return OSSEndpointInfo.CDEEndpoint + "/cde/api/" + OSSEndpointInfo.CDEVersion + "/createsignature"; } }

        public CreateSignatureObject Object { get { return new CreateSignatureObject(this); } }

        public override string DataToSend { get { JsonSerializerSettings settings = new JsonSerializerSettings(); settings.NullValueHandling = NullValueHandling.Ignore; return JsonConvert.SerializeObject(this.Object, settings); } }
        #endregion

        public class CreateSignatureObject
        {
            public string DocumentID;
            public string BucketName;
            public string ObjectName;
            public int MaximumAttempts;
            public int BlockSize;
            public string Token;
            public Dictionary<string, string> OSSHeaders;
            public Signature.PrePostProcess ProcessType;

            #region CTor
            public CreateSignatureObject() { }

            public CreateSignatureObject(CreateSignatureParameter objParam)
            {
                this.BlockSize = 2048;
                this.BucketName = objParam.BucketName;
                this.ObjectName = objParam.ObjectKey;
                this.MaximumAttempts = objParam.MaximumAttempts;
                // A new GUID is made for every snapshot, so two reads of Object or DataToSend give
                // different DocumentID values.
                this.DocumentID = Guid.NewGuid().ToString();
                this.Token = null;
                this.OSSHeaders = objParam.OSSHeaders;
                this.ProcessType = objParam.ProcessType;
            }
            #endregion
        }
    }

}
