/*
 * Copies Code and Description from a generic Result. It then passes the Description text to
 * GetObjectInfoResponse's string constructor instead of using Newtonsoft.
 */
using Autodesk.Data.Model.Response;
using OSS_SDK;
using System;

namespace Autodesk.Model.Results
{
    public class GetObjectInfoResult : Result
    {
        /// <summary>
        /// Response object.
        /// </summary>
        public GetObjectInfoResponse Object;
        public GetObjectInfoResult() { }
        public GetObjectInfoResult(Result objResult)
        {
            this.Description = objResult.Description;
            this.Code = objResult.Code;
            try
            {
                // Any exception from that constructor is swallowed, so Object stays null.
                this.Object = new GetObjectInfoResponse(Description);
            }
            catch (Exception) { }
        }

    }
}
