/*
 * Describes a PUT upload of one file from the ObjectKey array to BucketName, optionally through
 * the resumable route, and raises an event for each completed file unless SupressEvents is set. It
 * also carries signature-creation settings, a session ID and a cancellation source. The copy
 * constructor passes all of these on to derived per-range parameters.
 */
using System;
using System.Threading;
using Autodesk.Model.Results;
using static Autodesk.Data.OSS;

namespace Autodesk.Data.Model
{
    public class UploadParameter : TransferParameterBase
    {

        #region Events
        public event EventHandler<OSSFileCompleteEventArgs> OnFileUploadComplete;

        public virtual void FileUploadComplete(OSSFileCompleteEventArgs e)
        {
            EventHandler<OSSFileCompleteEventArgs> completeEvent = OnFileUploadComplete;
            if (completeEvent != null && !this.SupressEvents)
            {
                completeEvent(this, e);
            }
        }
        #endregion

        public bool CreateSignature;


        #region CTor
        public UploadParameter()
            : base()
        {
        }

        public UploadParameter(UploadParameter obj)
            : base(obj)
        {
            this.CreateSignature = obj.CreateSignature;
            this.OnFileUploadComplete = obj.OnFileUploadComplete;
            this.CreateSignatureParameters = obj.CreateSignatureParameters;
            this.Resumable = obj.Resumable;
            this.UploadSessionID = obj.UploadSessionID;
            // The cancellation source and the signature parameter array are shared with obj, so
            // cancelling through either object cancels both.
            this.CancellationToken = obj.CancellationToken;
        }

        #endregion

        #region Properties

        public override string EndpointAddress
        {
            get
            {
                string url;
                // The key comes from ByteRange.FileIndex when a range is set, else from entry 0.
                // With Resumable, which is the default, "/resumable" is appended, e.g. bucket b
                // and key f.bin give .../buckets/b/objects/f.bin/resumable.
                if (ByteRange != null)
                    url = OSSEndpointInfo.UploadEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets/" + BucketName + "/objects/" + ObjectKey[ByteRange.FileIndex];
                else
                    url = OSSEndpointInfo.UploadEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets/" + BucketName + "/objects/" + ObjectKey[0];

                if (this.Resumable)
                    url = url + "/resumable";

                return url;
            }
        }
        
        public override string HttpMethod { get { return "PUT"; } }
        #endregion



        public string UploadSessionID;
        public CreateSignatureParameter[] CreateSignatureParameters;
        public bool Resumable = true;
        public CancellationTokenSource CancellationToken;

    }
}
