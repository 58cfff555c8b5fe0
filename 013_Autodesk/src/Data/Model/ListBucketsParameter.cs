/*
 * Builds the GET URL for listing buckets, adding query values only where they differ from the
 * defaults.
 */
using System;
using Autodesk.Model.Results;
using Newtonsoft.Json;

namespace Autodesk.Data.Model
{
    public class ListBucketsParameter : ParameterBase
    {
        public string Region = "us";
        public int limit = 10;
        public string StartAt = "";

        public ListBucketsParameter()
            : base()
        { }

        public override string EndpointAddress
        {
            get
            {
                string url = OSSEndpointInfo.APIEndpoint + "/oss/" + OSSEndpointInfo.APIVersion + "/buckets?";

                // Each part is sent only when it is not the default, and & is used only after an
                // earlier part. For example, Region "EMEA", limit 20 and StartAt "k" give
                // buckets?region=EMEA&limit=20&startat=k, while all defaults leave a bare trailing
                // question mark; "US" in any case counts as the default.
                if (Region.ToLower() != "us")
                    url = url + "region=" + Region;
                if (limit != 10)
                {
                    if (Region.ToLower() != "us")
                        url += "&limit=" + limit;
                    else
                        url += "limit=" + limit;
                }
                if (StartAt != "")
                {
                    if (Region.ToLower() != "us" || limit != 10)
                        url += "&startat=" + StartAt;
                    else
                        url += "startat=" + StartAt;
                }

                return url;
            }
        }
    }

}
