using System.Collections.Generic;
using System.Linq;
using JALVIREX.Core.FileReferences;
using JALVIREX.Core.Extensions.CurrencyConverters;

namespace JALVIREX.Core.Extensions.Services
{
    /// <summary>The core's reference operations with service contracts in and out.</summary>
    public class FileReferencesService : ServiceBase
    {
        public Service.Contracts.GetReferencesResults GetFileReferences(string file, IDictionary<string, string> properties, Service.Contracts.OperationCancellationToken cancellationToken, bool goDeep)
        {
            var token = new OperationCurrencyConverter().ToOperationCancellationToken(cancellationToken);
            return CancellableServiceManager.ExecuteGetReferences(file, properties, token, goDeep, new FileRefsCurrencyConverter());
        }

        public Service.Contracts.UpdateReferencesResult UpdateFileReferences(string file, Service.Contracts.FileReferenceIn[] referencesToBeUpdated, IDictionary<string, string> properties)
        {
            var references = referencesToBeUpdated.Select(r => new FileReferenceIn(r.RefId, r.Path, r.OperationProviderId)).ToArray();
            return new FileRefsCurrencyConverter().ToUpdateReferencesResult(FileOperationManager.Instance.References.UpdateReferences(file, references, properties));
        }

        public Service.Contracts.FileReferencesConfig[] UpdateFileReferenceSupported(string file)
        {
            return FileOperationManager.Instance.References.UpdateSupported(file).Select(CurrencyConverter.ToReferencesConfig).ToArray();
        }
    }
}
