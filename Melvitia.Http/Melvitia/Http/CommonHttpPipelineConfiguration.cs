using System;
using System.Net.Http;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Http;
using Autodesk.Http.Pipeline;

namespace Melvitia.Http;

/// <summary>
/// Sets a client up the same way for every cloud service: its address, the signed-in user's token,
/// the exception handler outermost and the common request-id and logging handler innermost.
/// </summary>
public static class CommonHttpPipelineConfiguration
{
    /// <summary>Adds the common handler last, just in front of the network, so it sees every attempt of a call.</summary>
    public static void ConfigurePipeline(IRestClientPipeline pipeline, DelegatingHandler commonHandler)
    {
        pipeline.AddHandlerBefore<HttpHandler>(commonHandler);
    }

    /// <summary>
    /// Points the client at https://<paramref name="host"/>/<paramref name="path"/>, takes its token from
    /// <paramref name="tokenProvider"/>, and makes each built pipeline have the exception handler (if any)
    /// first and a new <see cref="CommonHttpPipelineHandler"/> last.
    /// </summary>
    public static void ConfigureOptions(IHttpPipelineThreeLeggedOptions options, ITokenProvider tokenProvider, ILogger logger, IRestClientPipelineHandler? exceptionHandler,
        string serviceName, string requestIdPrefix, string requestIdHeader, string userIdHeader, string host, string path)
    {
        Configure(options, tokenProvider, exceptionHandler, host, path,
            () => new CommonHttpPipelineHandler(serviceName, requestIdPrefix, logger, null, requestIdHeader, userIdHeader));
    }

    /// <summary>As the other overload, with a common handler of the caller's own.</summary>
    public static void ConfigureOptions(IHttpPipelineThreeLeggedOptions options, ITokenProvider tokenProvider, DelegatingHandler commonHandler, IRestClientPipelineHandler? exceptionHandler,
        string host, string path)
    {
        Configure(options, tokenProvider, exceptionHandler, host, path, () => commonHandler);
    }

    private static void Configure(IHttpPipelineThreeLeggedOptions options, ITokenProvider tokenProvider, IRestClientPipelineHandler? exceptionHandler, string host, string path,
        Func<DelegatingHandler> commonHandler)
    {
        if (options == null)
        {
            throw new ArgumentNullException(nameof(options));
        }

        if (tokenProvider == null)
        {
            throw new ArgumentNullException(nameof(tokenProvider));
        }

        if (exceptionHandler != null && !(exceptionHandler is DelegatingHandler))
        {
            throw new ArgumentException("The exception handler must be a pipeline handler.", nameof(exceptionHandler));
        }

        options.RestClientOptions ??= new RestClientOptions();
        options.RestClientOptions.Host = new UriFragment { Scheme = "https", Host = host, Path = path };
        options.DesktopTokenProvider = _ => Task.FromResult(tokenProvider.GetToken());
        options.DesktopTokenInvalidate = tokenProvider.InvalidateToken;
        options.RestClientOptions.PipelineModifiers.Add((pipeline, _) =>
        {
            if (exceptionHandler != null)
            {
                pipeline.AddHandlerFirst((DelegatingHandler)exceptionHandler);
            }

            ConfigurePipeline(pipeline, commonHandler());
        });
    }
}
