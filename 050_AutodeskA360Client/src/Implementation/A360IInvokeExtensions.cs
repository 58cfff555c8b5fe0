/*
 * Fluent helpers for the Http.Fluent builders. QueryIf and WithHeaderIf add a query item or header
 * only when a condition holds, and otherwise pass the builder through unchanged so chains stay
 * unbroken. The GetA360Response helpers send a request with no body that asks for the JSON:API
 * media type and forwards the impersonated user id as X-User-Id. They attach an exception
 * marshaller for failed responses and then await the result.
 */
using Autodesk.A360.Client.Entities;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.A360.Client.Implementation
{
    using TInvoke = Http.Fluent.IInvoke;
    using TQuery = Http.Fluent.IBuildQuery;

    /// <summary>
    /// Has no access modifier, so the class is internal to this assembly.
    /// </summary>
    static class A360IInvokeExtensions
    {
        public static TQuery QueryIf(this TQuery query, bool condition, string name, string value)
        {
            if (!condition)
            {
                return query;
            }

            return query.QueryItem(name, value);
        }

        public static TInvoke WithHeaderIf(this TInvoke invoke, bool condition, string name, string value)
        {
            if (!condition)
            {
                return invoke;
            }

            return invoke.WithHeader(name, value);
        }

        /// <summary>
        /// Same as the plain GetA360ResponseAsync, but it also sends "2LeggedAuth: true" when the
        /// impersonation asks for it. A null impersonation counts as false, so the header is then
        /// left off.
        /// </summary>
        public static async Task<Http.Fluent.JsonResponse<T>> GetA360ResponseWith2LOEvalAsync<T>(this Http.Fluent.IBuildQuery invoke, Impersonation impersonation, CancellationToken ct = default(CancellationToken))
        {
            var jsonResponse = await
                invoke.SendingNoBody
                    .WithHeader("Accept", "application/vnd.api+json")
                    .WithHeader("X-User-Id", impersonation?.UserId)
                    .WithHeaderIf(impersonation?.Use2LeggedAuth ?? false, "2LeggedAuth", "true")
                    .WithExceptionOnFailure(new A360ExceptionMarshaller())
                    .GetResponseAsync<T>(ct)
                    .ConfigureAwait(false);

            return jsonResponse;
        }

        public static async Task<Http.Fluent.JsonResponse<T>> GetA360ResponseAsync<T>(this Http.Fluent.IBuildQuery invoke, Impersonation impersonation, CancellationToken ct = default(CancellationToken))
        {
            var jsonResponse = await
                invoke.SendingNoBody
                    .WithHeader("Accept", "application/vnd.api+json")
                    .WithHeader("X-User-Id", impersonation?.UserId)
                    .WithExceptionOnFailure(new A360ExceptionMarshaller())
                    .GetResponseAsync<T>(ct)
                    .ConfigureAwait(false);

            return jsonResponse;
        }
        
        /// <summary>
        /// Overload for callers that need their own failure and body handling. The exception
        /// marshaller builds the exception from a failed HttpResponseMessage, and SendAsync
        /// receives the response marshaller. T must be a RestResponse with a parameterless
        /// constructor.
        /// </summary>
        public static async Task<T> GetA360ResponseAsync<T>(this Http.Fluent.IBuildQuery invoke, Impersonation impersonation, Func<HttpResponseMessage, Task<Http.Fluent.Implementation.FluentRestException>> exceptionMarshaller, Http.Fluent.Implementation.ErrorResponseMarshaller<T> responseMarshaller, CancellationToken ct = default(CancellationToken))
            where T : Http.RestResponse, new()
        {
            return await
                invoke.SendingNoBody
                    .WithHeader("Accept", "application/vnd.api+json")
                    .WithHeader("X-User-Id", impersonation?.UserId)
                    .WithExceptionOnFailure(exceptionMarshaller)
                    .SendAsync<T>(responseMarshaller, ct)
                    .ConfigureAwait(false);
        }
    }
}
