using System.Collections.Generic;
using JALVIREX.Core.Extensions.Services;
using JALVIREX.Service.Contracts;

namespace JALVIREX.Client.SDK
{
    /// <summary>References read through the core in this process.</summary>
    internal sealed class CoreFileReferenceApi : IJalvirexFileReferenceApi
    {
        private readonly FileReferencesService m_Service = new FileReferencesService();

        public GetReferencesResults GetReferences(string file, IDictionary<string, string> properties, OperationCancellationToken cancellationToken = null, bool goDeep = false)
            => m_Service.GetFileReferences(file, properties, cancellationToken, goDeep);

        public UpdateReferencesResult UpdateFileReferences(string file, FileReferenceIn[] referencesToBeUpdated, IDictionary<string, string> properties)
            => m_Service.UpdateFileReferences(file, referencesToBeUpdated, properties);
    }
}
