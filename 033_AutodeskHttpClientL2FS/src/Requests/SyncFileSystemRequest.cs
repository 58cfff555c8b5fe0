/*
 * Builds a paged sync request whose JSON body holds a page limit and an optional sync token.
 */
using System.Dynamic;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace Autodesk.HttpClient.L2FS.Requests
{
    public class SyncFileSystemRequest : L2FSRequestWithContext
    {
        /// <summary>
        /// Limit defaults to 1000 and is not range-checked.
        /// </summary>
        public SyncFileSystemRequest(L2FSContext l2fsContext, string nextPageSyncToken = null, int limit = 1000, string requestId = null)
            : base(l2fsContext, requestId)
        {
            Limit = limit;
            NextPageSyncToken = nextPageSyncToken;
        }

        public int Limit { get; }

        public string NextPageSyncToken { get; }

        /// <summary>
        /// An ExpandoObject lets the syncToken key appear only when a token is set. For example,
        /// limit 1000 with no token gives {"limit":1000}, and token "t" adds "syncToken":"t".
        /// </summary>
        internal HttpContent GetRequestContent()
        {
            dynamic content = new ExpandoObject();

            content.limit = Limit;
            if (NextPageSyncToken != null)
            {
                content.syncToken = NextPageSyncToken;
            }

            var json = JsonSerializer.Serialize(content);
            return new StringContent(json, Encoding.UTF8, "application/json");
        }
    }
}
