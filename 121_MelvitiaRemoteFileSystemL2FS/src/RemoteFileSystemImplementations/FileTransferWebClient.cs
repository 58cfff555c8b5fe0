using System;
using System.Net;
using System.Threading.Tasks;

namespace Melvitia.RemoteFileSystem.L2FS.RemoteFileSystemImplementations
{
    using Melvitia.Common.Utilities.Exceptions;

    /// <summary>
    /// Downloads whole files into memory and turns transport failures into ExpectedHttpException
    /// for readable errors.
    /// </summary>
    internal class FileTransferWebClient : IFileTransferWebClient
    {
        private const string ServiceName = "FileTransferWebClient";
        private readonly IExpectedExceptionDisplayFormatter _formatter;

        public FileTransferWebClient(IExpectedExceptionDisplayFormatter formatter)
        {
            _formatter = formatter ?? throw new ArgumentNullException(nameof(formatter));
        }

        public async Task<byte[]> DownloadDataAsync(Uri address)
        {
            try
            {
                // A new WebClient is created for each download and disposed when it ends.
                using var webClient = new WebClient();
                var bytes = await webClient.DownloadDataTaskAsync(address);
                return bytes;
            }
            catch (Exception ex) when (ex is WebException || ex is ArgumentNullException)
            {
                // since the DownloadDataTaskAsync method doesn't catch and throw
                // HttpResponseException we'll catch the exception here and use it to
                // throw an ExpectedHttpException; bear in mind that this is a temporary
                // solution; it requires a more robust implementation as part of the
                // fileTransfer http client which, albeit makeshift, utilizes the AggregateHttpClient
                // inside fileTransfer code and not through the plugin's direct use
                var status = WebExceptionStatus.ConnectFailure;
                if (ex is WebException webEx)
                {
                    status = webEx.Status;
                }

                // The HTTP method is not known at this point, so a placeholder is recorded.
                var requestInfo = new HttpRequestInfo("Unknown", ServiceName, address);
                var responseInfo = HttpResponseInfo.FromRequestError(status);
                throw new ExpectedHttpException(requestInfo, responseInfo, ex, _formatter);
            }
        }
    }
}
