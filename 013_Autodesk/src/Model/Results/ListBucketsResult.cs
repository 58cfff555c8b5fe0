using Autodesk.Data.Model.Response;
using Newtonsoft.Json;
using OSS_SDK;
using System;

namespace Autodesk.Model.Results
{
    /// <summary>
    /// Result of ListBuckets call.
    /// </summary>
    public class ListBucketsResult : Result
    {
        /// <summary>
        /// Response object
        /// </summary>
        public ListBucketsResponse Object;
        /// <summary>
        /// Next Bucket ID ,First item of next page 
        /// </summary>
        public string NextID;
        public ListBucketsResult(Result objResult)
        {
            Code = objResult.Code;
            Description = objResult.Description;
            try
            {
                Object = JsonConvert.DeserializeObject<ListBucketsResponse>(Description);
                // Takes the startAt query value from the next link, lowercased. For
                // ".../buckets?startAt=Abc&limit=10" NextID is "abc". A missing or null next
                // throws and is swallowed, leaving NextID null, which marks the last page.
                NextID = Object.next.ToLower().Split(new string[] { "startat=" }, StringSplitOptions.None)[1].Split('&')[0];
            }
            catch (Exception) { }
        }
    }
}
