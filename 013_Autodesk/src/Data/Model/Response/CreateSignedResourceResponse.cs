/*
 * Wraps a Result from the signed-URL request and parses its JSON description into an expiration
 * and a signed URL when the code is non-negative.
 */
using Autodesk.Model.Results;
using Newtonsoft.Json;

namespace Autodesk.Data.Model.Response
{
    public class CreateSignedResourceResponse : Result
    {
        [JsonProperty(PropertyName = "expiration")]
        public long Expiration;

        [JsonProperty(PropertyName = "signedUrl")]
        public string SignedUrl;

        /// <summary>
        /// Last '/'-separated segment of SignedUrl, e.g. "a/b/xyz" gives "xyz"; a URL ending in '/'
        /// gives an empty string.
        /// </summary>
        public string Hash { get { return this.SignedUrl.Split('/')[this.SignedUrl.Split('/').Length - 1]; } }

        public CreateSignedResourceResponse() { }

        public CreateSignedResourceResponse (Result objResult)
        {
            this.Code = objResult.Code;
            this.Description = objResult.Description;

            // Negative codes keep Description as the error text and leave Expiration and SignedUrl
            // unset.
            if (this.Code >= 0)
            {
                var resp = JsonConvert.DeserializeObject<CreateSignedResourceResponse>(objResult.Description);

                this.Expiration = resp.Expiration;
                this.SignedUrl = resp.SignedUrl;
            }
        }
    }
}
