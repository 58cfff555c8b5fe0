// Stand-in for FluentHttpClient's response extensions: runs a handler when a response is not a success.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace FluentHttpClient
{
    public static class HttpResponseMessageExtensions
    {
        public static async Task<HttpResponseMessage> OnFailureAsync(this Task<HttpResponseMessage> responseTask, Func<HttpResponseMessage, Task> action)
        {
            var response = await responseTask.ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                await action(response).ConfigureAwait(false);
            }

            return response;
        }
    }
}
