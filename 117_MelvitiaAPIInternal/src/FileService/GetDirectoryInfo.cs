/*
 * Lists the files under a request's root folder and gathers per-file info for each one. The path
 * is checked first, files are enumerated (recursively when the request asks), each path is wrapped
 * in the private request adapter and handed to the injected IGetFileInfo, and the response factory
 * turns every answer into a result before wrapping all results in one response.
 */
using Autodesk.Extensions;
using Melvitia.API.Internal.Contracts.FileService;
using Melvitia.API.Internal.Contracts.FileService.Models;
using Melvitia.API.Internal.Contracts.FileService.Request;
using Melvitia.API.Internal.Contracts.FileService.Response;

namespace Melvitia.API.Internal.FileService
{
   ///<inheritdoc cref="IGetDirectoryInfo"/>
   internal class GetDirectoryInfo : IGetDirectoryInfo
   {
      public GetDirectoryInfo(IGetFileInfo getFileInfo, IResponseFactory responseFactory)
      {
         Check.IsNotNull(getFileInfo, nameof(getFileInfo));
         Check.IsNotNull(responseFactory, nameof(responseFactory));

         _getFileInfo = getFileInfo;
         _responseFactory = responseFactory;
      }

      public async Task<IGetDirectoryInfoResponse> ExecuteAsync(IGetDirectoryInfoRequest request)
      {
         Check.IsNotNull(request, nameof(request));

         var directoryPath = request.RootFolderPath;

         // A blank path or one that doesn't exist yields a response with no results rather than an
         // exception.
         if (string.IsNullOrWhiteSpace(directoryPath) || !Directory.Exists(directoryPath))
         {
            return _responseFactory.CreateGetDirectoryInfoResponse(Array.Empty<IFileInfoResult>());
         }

         var searchOption = request.Recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
         var files = Directory.EnumerateFiles(directoryPath, "*", searchOption);

         var results = new List<IFileInfoResult>();
         // Files are awaited one after another, so results keep the enumeration order and only one
         // file lookup is in flight at a time.
         foreach (var filePath in files)
         {
            var fileInfoResponse = await _getFileInfo.ExecuteAsync(new GetFileInfoRequestAdapter(filePath)).ConfigureAwait(false);
            results.Add(_responseFactory.CreateFileInfoResult(filePath, fileInfoResponse));
         }

         return _responseFactory.CreateGetDirectoryInfoResponse(results);
      }

      private sealed class GetFileInfoRequestAdapter : IGetFileInfoRequest
      {
         public GetFileInfoRequestAdapter(string filePath)
         {
            FilePath = filePath;
         }

         public string FilePath { get; }
      }

      private readonly IGetFileInfo _getFileInfo;
      private readonly IResponseFactory _responseFactory;
   }
}
