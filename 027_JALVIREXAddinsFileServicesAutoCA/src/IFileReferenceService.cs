using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Addins.FileServices.Common.DbxUtils;

namespace JALVIREX.Addins.FileServices.AutoCAD
{
    /// <summary>
    /// Reads and rewrites the references of drawings and sheet sets.
    /// </summary>
    public interface IFileReferenceService : IDbxServiceBase
    {
        IGetReferencesResult GetReferences(ISourceFile file);

        IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references);
    }
}
