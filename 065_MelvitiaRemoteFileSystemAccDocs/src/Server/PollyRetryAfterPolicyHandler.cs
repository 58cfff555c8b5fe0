/*
 * Builds a Polly handler that retries responses flagged by RetryInspection.IsRetryAfterResponse up
 * to three times, sleeping for the duration the response's Retry-After value gives, disposing each
 * failed response before retrying and tagging the policy with the key headerPolicyKey.
 */
using Microsoft.Extensions.Http;
using Polly;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Melvitia.RemoteFileSystem.AccDocs.Server
{
    internal class PollyRetryAfterPolicyHandler : PolicyHttpMessageHandler
    {
        public PollyRetryAfterPolicyHandler() : base(RetryAfter())
        {
        }

        private static IAsyncPolicy<HttpResponseMessage> RetryAfter()
        {
            return Policy.HandleResult<HttpResponseMessage>(r => RetryInspection.IsRetryAfterResponse(r))
               .WaitAndRetryAsync(
                     retryCount: 3,
                     sleepDurationProvider: (retryCount, result, context) =>
                     {
                         TimeSpan? retryAfter = RetryInspection.GetRetryAfter(result?.Result);
                         // A flagged response without a readable Retry-After value ends the
                         // retries with an InvalidOperationException instead of waiting a default
                         // time.
                         if(retryAfter == null)
                         {
                             throw new InvalidOperationException("Retry-After header is missing");
                         }

                         return retryAfter.GetValueOrDefault();
                     },
                     onRetry: (result, timeSpan, retryCount, context) =>
                             {
                                 result.Result?.Dispose();
                                 return Task.CompletedTask;
                             })
              .WithPolicyKey("headerPolicyKey");
        }
    }
}
