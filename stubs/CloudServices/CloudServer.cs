// Stand-in for the cloud services (L2FS, CommonWorkspace, OSS and its presigned storage, ACC Docs/Forma, data management,
// its A360 JSON:API view, WIP data management, the drive service, derivatives and model derivative):
// one HttpListener on 127.0.0.1 that keeps everything it is sent in memory and answers from that.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed class CloudServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();
        private readonly List<Fault> _faults = new List<Fault>();
        private readonly L2fsService _l2fs;
        private readonly CommonWorkspaceService _cw;
        private readonly DocsService _docs;
        private readonly DmService _dm;
        private readonly A360Service _a360;
        private readonly WipService _wip;
        private readonly DriveService _drive = new DriveService();
        private readonly DerivativeService _derivatives;

        /// <param name="https">Serve TLS (needed where a client's addresses are https-only); the certificate is
        /// made and trusted for the current user by <see cref="LocalCertificate"/>.</param>
        public CloudServer(int port, bool https = false)
        {
            if (https)
            {
                LocalCertificate.Ensure(port);
            }

            BaseAddress = new Uri($"{(https ? "https" : "http")}://127.0.0.1:{port}/");
            _listener.Prefixes.Add(BaseAddress.AbsoluteUri);
            Blobs = new BlobStore(this);
            _l2fs = new L2fsService(this);
            _cw = new CommonWorkspaceService(this);
            Oss = new OssService(this);
            _dm = new DmService(this);
            _docs = new DocsService(this, _dm);
            _a360 = new A360Service(this, _dm);
            _wip = new WipService(this);
            _derivatives = new DerivativeService();
        }

        public Uri BaseAddress { get; }

        public BlobStore Blobs { get; }

        public OssService Oss { get; }

        /// <summary>Largest page a list route answers, whatever limit is asked for.</summary>
        public int MaxPageSize { get; set; } = 200;

        /// <summary>How long a presigned URL stays valid.</summary>
        public TimeSpan SignedUrlLifetime { get; set; } = TimeSpan.FromMinutes(60);

        /// <summary>Every request received, as "METHOD path?query".</summary>
        public List<string> Log { get; } = new List<string>();

        public static CloudServer StartOnFreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new CloudServer(port);
            server.Start();
            return server;
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(AcceptLoopAsync);
        }

        /// <summary>The next <paramref name="count"/> requests whose path contains <paramref name="pathPart"/> fail with <paramref name="status"/>.</summary>
        public void InjectFault(string pathPart, HttpStatusCode status, int count)
        {
            lock (_lock)
            {
                _faults.Add(new Fault(pathPart, status, count));
            }
        }

        public void Dispose()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }

            _listener.Close();
        }

        private async Task AcceptLoopAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            Response response;
            try
            {
                var request = new Request(context.Request);
                lock (_lock)
                {
                    Log.Add($"{request.Method} {request.Url.PathAndQuery}");
                    response = TakeFault(request) ?? Route(request);
                }
            }
            catch (Exception ex)
            {
                response = Response.Error(HttpStatusCode.BadRequest, "BAD_INPUT", ex.Message);
            }

            try
            {
                context.Response.StatusCode = (int)response.Status;
                context.Response.ContentType = response.ContentType;
                foreach (var header in response.Headers)
                {
                    context.Response.Headers[header.Key] = header.Value;
                }

                context.Response.ContentLength64 = response.Body.Length;
                context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away; nothing to answer.
            }
        }

        private Response TakeFault(Request request)
        {
            foreach (var fault in _faults)
            {
                if (fault.Count > 0 && request.Url.AbsolutePath.Contains(fault.PathPart))
                {
                    fault.Count--;
                    switch (request.Segments.FirstOrDefault())
                    {
                        case "dm":
                        case "a360": return DmService.Error(fault.Status, "INJECTED", "Fault injected by the test");
                        case "s3": return BlobStore.S3Error(fault.Status, "InjectedFault", "Fault injected by the test");
                        default: return Response.Error(fault.Status, "INJECTED", "Fault injected by the test");
                    }
                }
            }

            return null;
        }

        private Response Route(Request request)
        {
            if (request.Segments.Length == 0)
            {
                return Response.NotFound("Route");
            }

            switch (request.Segments[0])
            {
                case "l2fs": return _l2fs.Handle(request);
                case "cw": return _cw.Handle(request);
                case "oss": return Oss.Handle(request);
                case "dm": return _dm.Handle(request);
                case "a360": return _a360.Handle(request);
                case "wip": return _wip.Handle(request);
                case "drive": return _drive.Handle(request);
                case "derivatives": return _derivatives.Handle(request);
                case "md": return _derivatives.HandleDesignData(request);
                case "s3": return Blobs.Handle(request);
                case "acc":
                case "forma": return _docs.Handle(request);
                case "_faults" when request.Method == "POST":
                    var body = (JObject)request.Json;
                    _faults.Add(new Fault((string)body["path"], (HttpStatusCode)(int)body["status"], (int?)body["count"] ?? 1));
                    return Response.Empty();
                default: return Response.NotFound("Route");
            }
        }
    }
}
