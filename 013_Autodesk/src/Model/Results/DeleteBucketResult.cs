/*
 * Wraps a generic Result from a DeleteBucket call. The constructor copies Code and Description,
 * then tries to read Description as JSON into a DeleteBucketResponse.
 */
using Autodesk.Data.Model.Response;
using Newtonsoft.Json;
using OSS_SDK;
using System;

namespace Autodesk.Model.Results
{
    /// <summary>
    /// Result of DeleteBucket call.
    /// </summary>
    public class DeleteBucketResult : Result
    {
        /// <summary>
        /// Response object.
        /// </summary>
        public DeleteBucketResponse Object;
        public DeleteBucketResult() { }
        public DeleteBucketResult(Result objResult)
        {
            this.Description = objResult.Description;
            this.Code = objResult.Code;
            try
            {
                // If parsing throws, the exception is ignored and Object stays null, so check
                // Object before using it.
                this.Object = JsonConvert.DeserializeObject<DeleteBucketResponse>(Description);
            }
            catch (Exception) { }
        }
    }
}
