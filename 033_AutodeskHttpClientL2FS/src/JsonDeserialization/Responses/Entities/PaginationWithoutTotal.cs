/*
 * Carries a page limit, a cursor and a next-page URL from a paged response that has no total
 * count.
 */
namespace Autodesk.HttpClient.L2FS.JsonDeserialization.Responses.Entities
{
    internal sealed class PaginationWithoutTotal
    {
        /// <summary>
        /// Nothing is checked here, so Cursor and NextUrl may be null.
        /// </summary>
        public PaginationWithoutTotal(int limit, string cursor, string nextUrl)
        {
            Limit = limit;
            Cursor = cursor;
            NextUrl = nextUrl;
        }

        public int Limit { get; }

        public string Cursor { get; }

        public string NextUrl { get; }
    }
}
