using System;
using System.Net.Http;
using Autodesk.Http.Pipeline;

namespace Autodesk.Storage.Client
{
    /// <summary>
    /// Makes a storage client from its options: the address is RestClientOptions.Host (scheme, host,
    /// path), and the handlers that RestClientOptions.PipelineModifiers add sit in front of the
    /// network.
    /// </summary>
    public static class StorageClientFactory
    {
        public static IStorageClient Create(StorageThreeLeggedOptions options, IServiceProvider? services = null)
        {
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }
            var restOptions = options.RestClientOptions;
            var host = restOptions?.Host;
            if (host == null || string.IsNullOrEmpty(host.Host))
            {
                throw new ArgumentException("The options name no service host.", nameof(options));
            }
            var builder = new RestClientPipelineBuilder();
            foreach (var modify in restOptions!.PipelineModifiers)
            {
                modify(builder, services!);
            }
            var path = string.IsNullOrEmpty(host.Path) ? "" : host.Path.Trim('/') + "/";
            var http = new HttpClient(builder.BuildHandler())
            {
                BaseAddress = new Uri($"{host.Scheme}://{host.Host}/{path}"),
                Timeout = restOptions.Timeout,
            };
            return new StorageClient(http, options);
        }
    }
}
