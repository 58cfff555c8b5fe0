using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using Melvitia.Common.Utilities.Resource;

namespace Melvitia.Common.Utilities.Net;

/// <summary>Downloads a public file (http, https or a local file) and checks its content.</summary>
public sealed class PublicFileDownloader
{
    private readonly Uri _uri;
    private readonly ProxyWrapper _proxyWrapper;
    private readonly IFileContentValidator _validator;

    public PublicFileDownloader(Uri uri, ProxyWrapper proxyWrapper, IFileContentValidator validator)
    {
        _uri = uri ?? throw new ArgumentNullException(nameof(uri));
        _proxyWrapper = proxyWrapper ?? throw new ArgumentNullException(nameof(proxyWrapper));
        _validator = validator ?? throw new ArgumentNullException(nameof(validator));
    }

    public DownloadedFileInformation DownloadFile()
    {
        string contents;
        try
        {
            if (_uri.IsFile)
            {
                contents = File.ReadAllText(_uri.LocalPath, Encoding.UTF8);
            }
            else
            {
                using var client = _proxyWrapper.CreateHttpClient();
                contents = client.GetStringAsync(_uri).ConfigureAwait(false).GetAwaiter().GetResult();
            }
        }
        catch (Exception ex) when (ex is HttpRequestException || ex is WebException || ex is System.Threading.Tasks.TaskCanceledException)
        {
            return new DownloadedFileInformation(DownloadFileResult.NoInternetConnection, null, ex);
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            return new DownloadedFileInformation(DownloadFileResult.Error, null, ex);
        }

        return _validator.IsValidFileContent(contents)
            ? new DownloadedFileInformation(DownloadFileResult.Success, contents, null)
            : new DownloadedFileInformation(DownloadFileResult.SignatureValidationFailed, null, new InvalidDataException($"The content of {_uri} did not pass validation."));
    }
}
