/*
 * Copies Code and Description from a generic Result and parses Description as JSON into a
 * GrantBucketAccessResponse for the GrantBucketAccess call.
 */
using Autodesk.Data.Model.Response;
using Newtonsoft.Json;
using OSS_SDK;
using System;

namespace Autodesk.Model.Results
{
    /// <summary>
    /// Result of GrantBucketAccess call.
    /// </summary>
    public class GrantBucketAccessResult : Result
    {
        /// <summary>
        /// Response object.
        /// </summary>
        public GrantBucketAccessResponse Object;
        public GrantBucketAccessResult() { }
        public GrantBucketAccessResult(Result objResult)
        {
            Code = objResult.Code;
            Description = objResult.Description;
            try
            {
                // Exceptions here are ignored, so a body that is not JSON leaves Object null while
                // Code still reflects the call.
                Object = JsonConvert.DeserializeObject<GrantBucketAccessResponse>(Description);
            }
            catch (Exception) { }
        }
    }
}
