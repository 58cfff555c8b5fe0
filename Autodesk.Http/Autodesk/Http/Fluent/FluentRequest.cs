using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.Fluent.Implementation;
using Newtonsoft.Json;

namespace Autodesk.Http.Fluent
{
    /// <summary>
    /// One request being described; every attempt builds a fresh message from the description.
    /// </summary>
    internal sealed class FluentRequest : ISelectMethod, IBuildQuery, IInvoke
    {
        private readonly FluentRestClient _client;
        private readonly string _name;
        private readonly List<KeyValuePair<string, string>> _query = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> _headers = new List<KeyValuePair<string, string>>();
        private readonly List<string> _path = new List<string>();
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();
        private HttpMethod _method = HttpMethod.Get;
        private Func<HttpContent> _content = () => null;
        private TimeSpan? _timeout;
        private Func<HttpResponseMessage, Task<FluentRestException>> _failureFactory;

        public FluentRequest(FluentRestClient client, string name)
        {
            _client = client;
            _name = name;
        }

        public IBuildQuery GET => WithMethod(HttpMethod.Get);

        public IBuildQuery POST => WithMethod(HttpMethod.Post);

        public IBuildQuery PUT => WithMethod(HttpMethod.Put);

        public IInvoke SendingNoBody => this;

        public IBuildQuery AddPathFragment(string fragment)
        {
            _path.Add(fragment);
            return this;
        }

        public IBuildQuery AddRelativeUrl(string relativeUrl)
        {
            var parts = (relativeUrl ?? string.Empty).Split(new[] { '?' }, 2);
            if (parts[0].Trim('/').Length > 0)
            {
                _path.Add(parts[0].Trim('/'));
            }

            if (parts.Length == 2)
            {
                foreach (var pair in parts[1].Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var nameValue = pair.Split(new[] { '=' }, 2);
                    _query.Add(new KeyValuePair<string, string>(Uri.UnescapeDataString(nameValue[0]), nameValue.Length == 2 ? Uri.UnescapeDataString(nameValue[1]) : string.Empty));
                }
            }

            return this;
        }

        public IBuildQuery QueryItem(string name, object value)
        {
            _query.Add(new KeyValuePair<string, string>(name, Convert.ToString(value, CultureInfo.InvariantCulture)));
            return this;
        }

        public IInvoke SendingJsonBody(object body)
        {
            var json = JsonConvert.SerializeObject(body);
            _content = () => new StringContent(json, Encoding.UTF8, "application/json");
            return this;
        }

        public IInvoke SendingStreamBody(Func<Stream> streamGetter)
        {
            _content = () => new StreamContent(streamGetter());
            return this;
        }

        public IInvoke WithHeader(string name, string value)
        {
            _headers.Add(new KeyValuePair<string, string>(name, value));
            return this;
        }

        public IInvoke WithRequestTimeout(TimeSpan timeout)
        {
            _timeout = timeout;
            return this;
        }

        public IInvoke WithExceptionOnFailure(IExceptionMarshaller marshaller)
        {
            _failureFactory = marshaller.GetException;
            return this;
        }

        public IInvoke WithExceptionOnFailure(Func<HttpResponseMessage, Task<FluentRestException>> exceptionFactory)
        {
            _failureFactory = exceptionFactory;
            return this;
        }

        public IInvoke WithProperties(IDictionary<string, object> properties)
        {
            foreach (var property in properties ?? new Dictionary<string, object>())
            {
                _properties[property.Key] = property.Value;
            }

            return this;
        }

        public Task<JsonResponse<T>> GetResponseAsync<T>(CancellationToken cancellationToken = default)
            => GetResponseAsync(new JsonResponseMarshaller<T>(), cancellationToken);

        public Task<JsonResponse<T>> GetResponseAsync<T>(JsonResponseMarshaller<T> marshaller, CancellationToken cancellationToken = default)
            => RunAsync(response => marshaller.CreateAsync(response, cancellationToken), cancellationToken);

        public Task<JsonResponse<T>> GetResponseAsync<T, TMarshaller>(CancellationToken cancellationToken = default)
            where TMarshaller : JsonResponseMarshaller<T>, new()
            => GetResponseAsync(new TMarshaller(), cancellationToken);

        public Task<StreamResponse> GetResponseAsStreamAsync(IStreamResponseMarshaller marshaller, CancellationToken cancellationToken = default)
            => RunAsync(response => marshaller.MarshalAsync(response, cancellationToken), cancellationToken);

        public Task<StreamResponse> GetResponseAsStreamAsync(CancellationToken cancellationToken = default)
            => RunAsync(async response => new StreamResponse
            {
                Body = await response.Content.ReadAsStreamAsync().ConfigureAwait(false),
                IsBuffered = true,
                ContentDisposition = response.Content.Headers.ContentDisposition,
                ContentRange = response.Content.Headers.ContentRange,
                ETag = response.Headers.ETag,
            }, cancellationToken);

        public Task<T> SendAsync<T>(ErrorResponseMarshaller<T> marshaller, CancellationToken cancellationToken = default)
            where T : RestResponse, new()
            => RunAsync(response => marshaller.CreateAsync(response, cancellationToken), cancellationToken);

        public Task<EmptyResponse> SendAsync(CancellationToken cancellationToken = default)
            => RunAsync(response => Task.FromResult(new EmptyResponse(response.StatusCode)), cancellationToken);

        private IBuildQuery WithMethod(HttpMethod method)
        {
            _method = method;
            return this;
        }

        private Task<T> RunAsync<T>(Func<HttpResponseMessage, Task<T>> marshal, CancellationToken cancellationToken)
            => _client.Execution.ExecuteAsync(() => AttemptAsync(marshal, cancellationToken));

        private async Task<T> AttemptAsync<T>(Func<HttpResponseMessage, Task<T>> marshal, CancellationToken cancellationToken)
        {
            var uri = new UriStringBuilder(_client.Options.Host);
            foreach (var fragment in _path)
            {
                uri.AddPathFragment(fragment);
            }

            foreach (var item in _query)
            {
                uri.AddQuery(item.Key, item.Value);
            }

            using var message = new HttpRequestMessage(_method, uri.ToUri()) { Content = _content() };
            foreach (var property in _properties)
            {
                message.Properties[property.Key] = property.Value;
            }

            if (_failureFactory != null)
            {
                var failureFactory = _failureFactory;
                message.Properties[Pipeline.RestClientPipelineDelegatingHandler.FailureFactoryProperty] =
                    new Func<HttpResponseMessage, Task<HttpResponseException>>(async r => await failureFactory(r).ConfigureAwait(false));
            }

            foreach (var header in _headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            using var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            timeout.CancelAfter(_timeout ?? _client.Options.Timeout);
            HttpResponseMessage response;
            try
            {
                response = await _client.Http.SendAsync(message, HttpCompletionOption.ResponseContentRead, timeout.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (!cancellationToken.IsCancellationRequested)
            {
                throw new TimeoutException($"{_name} did not complete within {_timeout ?? _client.Options.Timeout}.");
            }

            if (!response.IsSuccessStatusCode)
            {
                var failure = _failureFactory == null
                    ? new FluentRestException(response, $"{_name} failed with {(int)response.StatusCode} {response.ReasonPhrase}")
                    : await _failureFactory(response).ConfigureAwait(false);
                if (failure != null)
                {
                    throw failure;
                }
            }

            return await marshal(response).ConfigureAwait(false);
        }
    }
}
