using System;
using System.Linq;
using JALVIREX.Core.FileProperties;

namespace JALVIREX.Core.Extensions.CurrencyConverters
{
    /// <summary>Converts the core's file property types to and from the service contracts.</summary>
    public class FilePropsCurrencyConverter
    {
        public FilePropertyIn ToFilePropertyIn(Service.Contracts.FilePropertyIn property)
        {
            return new FilePropertyIn(property.PropId, property.PropSetId, property.PropertyDataType, property.Value);
        }

        public Service.Contracts.FilePropertyDefinitionResult ToFilePropertyDefinitionResult(FilePropertyDefinitionResult result)
        {
            return new Service.Contracts.FilePropertyDefinitionResult
            {
                Success = result.Success,
                Exception = ToString(result.Exception),
                FilePropertyDefinition = result.FilePropertyDefinition == null ? null : ToFileProperty(result.FilePropertyDefinition)
            };
        }

        public Service.Contracts.GetFilePropertiesResult ToGetFilePropertiesResult(GetFilePropertiesResult result)
        {
            return new Service.Contracts.GetFilePropertiesResult
            {
                FileName = result.FileName,
                Success = result.Success,
                ProviderFailureOccurred = result.ProviderFailureOccurred,
                Exception = ToString(result.Exception),
                FileProperties = result.FileProperties?.Select(ToFileProperty).ToArray(),
                FilePropertyProviderResults = result.FilePropertyProviderResults?.Select(r => new Service.Contracts.GetFilePropertiesServiceResult
                {
                    Name = r.Name,
                    Exception = ToString(r.Exception),
                    FileProperties = r.FileProperties?.Select(ToFileProperty).ToArray(),
                    ResultProperties = OperationCurrencyConverter.ToProviderPropertyResults(r.ResultProperties),
                    ElapsedTime = CurrencyExtensions.ToTicks(r.ElapsedTime)
                }).ToArray(),
                ResultPropertiesArray = OperationCurrencyConverter.ToProviderPropertyResults(result.ResultPropertiesDictionary?.Values),
                ElapsedExecutionTime = result.ElapsedExecutionTime.Ticks,
                ElapsedProviderServiceExecutionTime = result.ElapsedProviderServiceExecutionTime.Ticks
            };
        }

        public Service.Contracts.UpdateFilePropertiesResult ToUpdateFilePropertiesResult(UpdateFilePropertiesResult result)
        {
            return new Service.Contracts.UpdateFilePropertiesResult
            {
                FileName = result.FileName,
                Success = result.Success,
                ProviderFailureOccurred = result.ProviderFailureOccurred,
                Exception = ToString(result.Exception),
                UpdateFilePropertyProvidersResults = result.UpdateFilePropertyProvidersResults?.Select(r => new Service.Contracts.UpdateFilePropertiesServiceResult
                {
                    Name = r.Name,
                    Exception = ToString(r.Exception),
                    UpdatedFileProperties = r.UpdatedFileProperties?.Select(u => new Service.Contracts.UpdatedFileProperty
                    {
                        FileProperty = u.FileProperty == null ? null : ToFileProperty(u.FileProperty),
                        Status = ToEnum<Service.Contracts.OperationStatus>(u.Status),
                        Description = u.Description,
                        Exception = ToString(u.Exception)
                    }).ToArray(),
                    UpdatedFilePropertyFailureOccurred = r.UpdatedFilePropertyFailureOccurred,
                    ResultProperties = OperationCurrencyConverter.ToProviderPropertyResults(r.ResultProperties),
                    ElapsedTime = CurrencyExtensions.ToTicks(r.ElapsedTime)
                }).ToArray(),
                ResultPropertiesArray = OperationCurrencyConverter.ToProviderPropertyResults(result.ResultPropertiesDictionary?.Values),
                ElapsedExecutionTime = result.ElapsedExecutionTime.Ticks,
                ElapsedProviderServiceExecutionTime = result.ElapsedProviderServiceExecutionTime.Ticks
            };
        }

        public Service.Contracts.FileProperty ToFileProperty(FileProperty property)
        {
            return new Service.Contracts.FileProperty
            {
                PropId = property.PropId,
                PropSetId = property.PropSetId,
                PropertyDataType = property.PropertyDataType,
                Value = property.Value,
                Name = property.Name,
                DisplayName = property.DisplayName,
                ReadWrite = property.ReadWrite,
                CanRemove = property.CanRemove,
                CanCreateNew = property.CanCreateNew,
                Classification = ToEnum<Service.Contracts.ClassificationEnum>(property.Classification),
                GlobalKey = property.GlobalKey,
                ProviderId = property.ProviderId,
                IsDefined = property.IsDefined,
                Exception = ToString(property.Exception)
            };
        }

        private static string ToString(Exception exception) => exception == null ? null : CurrencyExtensions.ToString(exception);

        /// <summary>Enums on both sides carry the same names.</summary>
        private static T ToEnum<T>(Enum value) => (T)Enum.Parse(typeof(T), value.ToString());
    }
}
