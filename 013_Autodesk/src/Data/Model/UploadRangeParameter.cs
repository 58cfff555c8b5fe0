/*
 * Per-range copy of an UploadParameter that adds a result, a status code and the progress
 * arguments used for reporting.
 */
using Autodesk.Model.Results;
using System.Threading;
using static Autodesk.Data.OSS;

namespace Autodesk.Data.Model
{
    public class UploadRangeParameter : UploadParameter
    {    
        public UploadObjectResult Result;
        public int Status;
        public OSSProgressEventArgs ProgressEventArgs;
       

        public UploadRangeParameter()
            : base()
        { }

        public UploadRangeParameter(UploadParameter obj, ref OSSProgressEventArgs ProgressEventArgs)
            : base(obj)
        {
            // Keeps the value that the ref argument held at construction; reassigning the caller's
            // variable later does not change this field.
            this.ProgressEventArgs = ProgressEventArgs;
            this.CancellationToken = obj.CancellationToken;
        }
    }
}
