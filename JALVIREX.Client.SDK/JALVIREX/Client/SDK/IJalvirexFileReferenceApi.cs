using System.Collections.Generic;
using JALVIREX.Service.Contracts;

namespace JALVIREX.Client.SDK
{
    /// <summary>References of a file (and, going deep, of the files it references), and their update.</summary>
    public interface IJalvirexFileReferenceApi
    {
        GetReferencesResults GetReferences(string file, IDictionary<string, string> properties, OperationCancellationToken cancellationToken = null, bool goDeep = false);

        UpdateReferencesResult UpdateFileReferences(string file, FileReferenceIn[] referencesToBeUpdated, IDictionary<string, string> properties);
    }
}
