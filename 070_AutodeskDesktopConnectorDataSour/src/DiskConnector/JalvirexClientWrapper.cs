/*
 * Implements `IFileOperationsReferenceService` by opening a new `JALVIREXServiceClient` for each
 * call. Each operation runs inside `ExecuteMethod`, the callback stores the result in a local, and
 * the client is disposed by the `using` block when the method returns. If `ExecuteMethod` returns
 * without running the callback, the method returns null, which is why `Jalvirex.GetFileReferences`
 * checks the result for null.
 */
using JALVIREX.Service.Contracts;
using JALVIREX.WcfClient.SDK;

namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector
{
    internal class JalvirexClientWrapper : IFileOperationsReferenceService
    {
        public GetReferencesResults GetFileReferences(string file, Property[] properties, OperationCancellationToken cancellationToken, bool goDeep)
        {
            using (var jalvirexClient = new JALVIREXServiceClient())
            {
                GetReferencesResults result = null;
                jalvirexClient.ExecuteMethod((srvClient) =>
                {
                    result = srvClient.FileOperationService.GetFileReferences(file, properties, cancellationToken, goDeep);
                });
                return result;
            }
        }

        public UpdateReferencesResult UpdateFileReferences(string file, FileReferenceIn[] referencesToBeUpdated, Property[] properties)
        {
            using (var jalvirexClient = new JALVIREXServiceClient())
            {
                UpdateReferencesResult result = null;
                jalvirexClient.ExecuteMethod((srvClient) =>
                {
                    result = srvClient.FileOperationService.UpdateFileReferences(file, referencesToBeUpdated, properties);
                });
                return result;
            }
        }
        /// <summary>
        /// Asks the service which reference-update configurations apply to the given file,
        /// following the same open-call-dispose pattern as the other two methods.
        /// </summary>
        public FileReferencesConfig[] UpdateFileReferenceSupported(string file)
        {
            using (var jalvirexClient = new JALVIREXServiceClient())
            {
                FileReferencesConfig[] result = null;
                jalvirexClient.ExecuteMethod((srvClient) =>
                {
                    result = srvClient.FileOperationService.UpdateFileReferenceSupported(file);
                });
                return result;
            }
        }
    }
}
