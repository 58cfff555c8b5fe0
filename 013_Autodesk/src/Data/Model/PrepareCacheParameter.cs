/*
 * Describes a POST to the CDE preparecache route for one object, identified by key, size and SHA1.
 * Each read of DataToSend builds a PrepareCacheObject from the current fields and serializes it
 * with Json.NET.
 */
using System;
using Autodesk.Model.Results;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Autodesk.Data.Model
{
    public class PrepareCacheParameter : SendDataParameterBase
    {
        /// <summary>
        /// The timeout and poll interval stay on the parameter and are not part of the body.
        /// </summary>
        public int TimeoutInSeconds = 600;
        public int PollIntervalInSeconds = 2;

        public int MaxRetries;
        public string ObjectKey;
        public int MaximumAttempts;
        public long ObjectSize;
        public string SHA1;
        public Signature.PrePostProcess ProcessType;

        #region CTor
        public PrepareCacheParameter()
            : base()
        {}
        #endregion

        #region Properties
        public override string EndpointAddress {get { return OSSEndpointInfo.CDEEndpoint + "/cde/api/" + OSSEndpointInfo.CDEVersion + "/preparecache"; }}
        public PrepareCacheObject Object { get { return new PrepareCacheObject(this); } }
       
        public override string DataToSend
        {
            // Unlike the other CDE bodies here, nulls are kept, so DocumentID and Token, which are
            // never set, go out as null values.
            get { return JsonConvert.SerializeObject(this.Object); }
        }
        #endregion

        public class PrepareCacheObject
        {
            public string DocumentID;
            public string BucketName;
            public string ObjectName;
            public int MaximumAttempts;
            public string SHA1;
            public long ObjectSize;
            public string Token;
            public Dictionary<string, string> OSSHeaders;
            public Signature.PrePostProcess ProcessType;

            #region CTor
            public PrepareCacheObject() { }

            public PrepareCacheObject(PrepareCacheParameter objParam)
            {
                this.BucketName = objParam.BucketName;
                this.ObjectName = objParam.ObjectKey;
                // The body's MaximumAttempts is taken from MaxRetries; the MaximumAttempts field
                // on this class is not read here.
                this.MaximumAttempts = objParam.MaxRetries;
                // The body holds the parameter's own header dictionary, so its headers are
                // serialized inline.
                this.OSSHeaders = objParam.OSSHeaders;
                this.SHA1 = objParam.SHA1;
                this.ObjectSize = objParam.ObjectSize;
                this.ProcessType = objParam.ProcessType;
            }
            #endregion
        }

    }

}
