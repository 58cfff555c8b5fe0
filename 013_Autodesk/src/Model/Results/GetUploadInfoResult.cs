/*
 * Wraps a generic Result from a GetUploadInfo call by copying Code and Description and parsing
 * Description as JSON into a GetUploadInfoResponse.
 */
using Autodesk.Data.Model.Response;
using Newtonsoft.Json;
using OSS_SDK;
using System;

namespace Autodesk.Model.Results
{
    /// <summary>
    /// Result of GetUploadInfo
    /// </summary>
    public class GetUploadInfoResult : Result
    {
        /// <summary>
        /// Response object.
        /// </summary>
        public GetUploadInfoResponse Object;
        public GetUploadInfoResult() { }
        /// <summary>
        /// The parameter is named Result like its type, so Result.Description in this body reads
        /// the argument.
        /// </summary>
        public GetUploadInfoResult(Result Result)
        {
            this.Description = Result.Description;
            this.Code = Result.Code;
            try
            {
                // On a parse failure Object stays null.
                this.Object = JsonConvert.DeserializeObject<GetUploadInfoResponse>(Description);
            }
            catch (Exception) { }
        }

    }
}
