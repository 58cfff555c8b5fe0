/*
 * Copies Code and Description from a generic Result for a ResetObjectExpiration call. Unlike its
 * sibling results it exposes no typed Object field, so callers read the raw Description.
 */
using Autodesk.Data.Model.Response;
using Newtonsoft.Json;
using OSS_SDK;
using System;

namespace Autodesk.Model.Results
{
    /// <summary>
    /// Result of ResetObjectExpiration call.
    /// </summary>
    public class ResetObjectExpirationResult : Result
    {
        /// <summary>
        /// This is the only constructor, so an instance always starts from an existing Result.
        /// </summary>
        public ResetObjectExpirationResult(Result objResult)
        {
            Code = objResult.Code;
            Description = objResult.Description;
            try
            {
                ResetObjectExpirationResponse objResponse = JsonConvert.DeserializeObject<ResetObjectExpirationResponse>(Description);
            }
            catch (Exception) { }
        }
    }
}
