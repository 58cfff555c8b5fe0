using System.Linq;
using JALVIREX.Core.FileReferences;

namespace JALVIREX.Core.Extensions.CurrencyConverters
{
    /// <summary>Converts the core's reference results to the service contracts.</summary>
    public class FileRefsCurrencyConverter
    {
        public Service.Contracts.GetReferencesResults ToGetReferencesResults(GetReferencesResults results)
        {
            return new Service.Contracts.GetReferencesResults
            {
                FileName = results.FileName,
                Exception = results.Exception == null ? null : CurrencyExtensions.ToString(results.Exception),
                GetFileReferencesMap = results.GetFileReferencesMap?.Select(item => new Service.Contracts.FileReferencesMap
                {
                    FileName = item.Key,
                    ReferenceResult = ToGetReferencesResult(item.Value)
                }).ToArray(),
                FailuresMap = results.FailuresMap?.ToArray(),
                ElapsedExecutionTime = results.ElapsedExecutionTime.Ticks
            };
        }

        public Service.Contracts.GetReferencesResult ToGetReferencesResult(GetReferencesResult result)
        {
            var references = result.FileReferences?.ToList();
            return new Service.Contracts.GetReferencesResult
            {
                FileName = result.FileName,
                Success = result.Success,
                Exception = result.Exception == null ? null : CurrencyExtensions.ToString(result.Exception),
                ProviderFailureOccurred = result.ProviderFailureOccurred,
                FileReferences = references?.Select(ToFileReference).ToArray(),
                ComposedFileReferences = references?.GroupBy(r => r.FullPath)
                    .Select(g => ComposedFileReference.ConvertToComposedFileReferences(g, ";"))
                    .Where(c => c != null)
                    .Select(ToComposedFileReference).ToArray(),
                FileReferenceProviderResults = result.FileReferenceProviderResults?.Select(ToGetReferencesServiceResult).ToArray(),
                ResultPropertiesArray = OperationCurrencyConverter.ToProviderPropertyResults(result.ResultPropertiesDictionary?.Values),
                ElapsedExecutionTime = result.ElapsedExecutionTime.Ticks,
                ElapsedProviderServiceExecutionTime = result.ElapsedProviderServiceExecutionTime.Ticks
            };
        }

        public Service.Contracts.GetReferencesServiceResult ToGetReferencesServiceResult(GetReferencesServiceResult result)
        {
            return new Service.Contracts.GetReferencesServiceResult
            {
                Name = result.Name,
                FileReferences = result.FileReferences?.Select(ToFileReference).ToArray(),
                Exception = result.Exception == null ? null : CurrencyExtensions.ToString(result.Exception),
                ElapsedTime = CurrencyExtensions.ToTicks(result.ElapsedTime),
                ResultProperties = OperationCurrencyConverter.ToProviderPropertyResults(result.ResultProperties)
            };
        }

        public Service.Contracts.UpdateReferencesResult ToUpdateReferencesResult(UpdateReferencesResult result)
        {
            return new Service.Contracts.UpdateReferencesResult
            {
                FileName = result.FileName,
                Success = result.Success,
                Exception = result.Exception == null ? null : CurrencyExtensions.ToString(result.Exception),
                ProviderFailureOccurred = result.ProviderFailureOccurred,
                UpdateReferenceProvidersResults = result.UpdateReferencesProvidersResults?.Select(r => new Service.Contracts.UpdateReferencesServiceResult
                {
                    Name = r.Name,
                    Exception = r.Exception == null ? null : CurrencyExtensions.ToString(r.Exception),
                    UpdatedReferences = r.UpdatedFileReferences?.Select(ToUpdatedFileReference).ToArray(),
                    UpdatedReferenceFailureOccurred = r.UpdatedFileReferences?.Any(u => u.Status == Common.OperationStatus.Failed) ?? false,
                    ResultProperties = OperationCurrencyConverter.ToProviderPropertyResults(r.ResultProperties),
                    ElapsedTime = CurrencyExtensions.ToTicks(r.ElapsedTime)
                }).ToArray(),
                UpdatedReferences = result.UpdateReferencesProvidersResults == null ? null : result.UpdatedFileReferences.Select(ToUpdatedFileReference).ToArray(),
                ResultPropertiesArray = OperationCurrencyConverter.ToProviderPropertyResults(result.ResultPropertiesDictionary?.Values),
                ElapsedExecutionTime = result.ElapsedExecutionTime.Ticks,
                ElapsedProviderServiceExecutionTime = result.ElapsedProviderServiceExecutionTime.Ticks
            };
        }

        public Service.Contracts.UpdatedFileReference ToUpdatedFileReference(UpdatedFileReference reference)
        {
            return new Service.Contracts.UpdatedFileReference
            {
                Reference = reference.FileReference == null ? null : ToFileReference(reference.FileReference),
                Status = (Service.Contracts.OperationStatus)System.Enum.Parse(typeof(Service.Contracts.OperationStatus), reference.Status.ToString()),
                Description = reference.Description,
                Exception = reference.Exception == null ? null : CurrencyExtensions.ToString(reference.Exception)
            };
        }

        public Service.Contracts.FileReference ToFileReference(FileReference reference)
        {
            return new Service.Contracts.FileReference
            {
                RefId = reference.RefId,
                Path = reference.Path,
                StoredPath = reference.StoredPath,
                FullPath = reference.FullPath,
                UpdateSupported = reference.UpdateSupportType == AddIns.Contracts.UpdateSupport.True,
                OperationProviderId = reference.OperationProviderId,
                Metadata = reference.Metadata?.Select(m => new Service.Contracts.MetaData(m.Key, m.Value)).ToArray()
            };
        }

        public Service.Contracts.ComposedFileReference ToComposedFileReference(ComposedFileReference reference)
        {
            return new Service.Contracts.ComposedFileReference
            {
                RefId = reference.RefId,
                Path = reference.Path,
                FullPath = reference.FullPath,
                ComposedRfId = reference.ComposedRfId,
                OperationProviderId = reference.OperationProviderId
            };
        }
    }
}
