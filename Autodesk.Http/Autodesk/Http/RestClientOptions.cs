using System;
using System.Collections.Generic;
using Autodesk.Http.GlobalSettings;
using Autodesk.Http.Pipeline;

namespace Autodesk.Http
{
    /// <summary>
    /// Where a rest client sends its requests and how.
    /// </summary>
    public sealed class RestClientOptions
    {
        public UriFragment Host { get; set; }

        /// <summary>The name of the client, for logs.</summary>
        public string Name { get; set; }

        /// <summary>Sent as the User-Agent of every request when set.</summary>
        public UserAgentInfo UserAgent { get; set; }

        /// <summary>Most requests in flight at once; 0 for no limit.</summary>
        public int ConnectionLimit { get; set; }

        /// <summary>Default time a request may take; a request's own timeout replaces it.</summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(100);

        public AuthorizationOptions Authorization { get; set; }

        /// <summary>Changes applied to the handler pipeline when the client is built.</summary>
        public List<Action<IRestClientPipeline, IServiceProvider>> PipelineModifiers { get; } = new List<Action<IRestClientPipeline, IServiceProvider>>();
    }
}
