/*
 * Turns a generic Result into a bucket-info result. It copies Code and Description, then parses
 * Description as JSON into GetBucketInfoResponse. CreateBucketResult reuses this constructor
 * through base.
 */
using Newtonsoft.Json;
using Autodesk.Data.Model.Response;
using OSS_SDK;
using System;

namespace Autodesk.Model.Results
{
    /// <summary>
    /// Result of GetBucket call.
    /// </summary>
    public class GetBucketInfoResult : Result
    {
        /// <summary>
        /// Response object.
        /// </summary>
        public GetBucketInfoResponse Object;
        public GetBucketInfoResult() { }
        public GetBucketInfoResult(Result objResult)
        {
            Code = objResult.Code;
            Description = objResult.Description;
            try
            {
                // Parse failures are swallowed, so Object stays null while Code and Description
                // remain set.
                Object = JsonConvert.DeserializeObject<GetBucketInfoResponse>(Description);
            }
            catch (Exception) { }
        }
    }
}
