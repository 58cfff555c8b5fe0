/*
 * Reads a file's properties through a FilePropertyMgr it builds itself, matches each one to a
 * definition from the configuration passed in on each call, and returns the outcome through the
 * injected result factory. GetFileProperties first turns the manager's ResultStatus into an
 * exception and returns early on any failure. It then resolves definitions one at a time; an
 * exception thrown during that step ends the loop but keeps what was already gathered. Writing is
 * refused: UpdateFileProperties always reports NotProcessed, matching
 * SupportsFilePropertiesUpdates being false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.Providers.Contracts.SDK;
using PropertyUtil = Common.ManagedUtils.PropertyUtil;
using OutlookMsgPropertyMgr;
using Common.ManagedUtils;

namespace JALVIREX.AddIns.FileOperationProviders.Outlook.FileProperty
{
    public class FilePropertyProvider : IFilePropertyProvider
    {
        private IFileOperationProviderTypesFactory _fileOperationProviderTypesFactory;
        private IFilePropertyUtility _filePropertyUtility;
        private IProviderIdentity _identity;

        private readonly IFilePropertyMgr _filePropertyMgr;

        public FilePropertyProvider(
              IFileOperationProviderTypesFactory typesFactory
            , IFilePropertyUtility filePropertyUtility
            , IProviderIdentity identity)
        {
            _fileOperationProviderTypesFactory = typesFactory;
            _filePropertyUtility = filePropertyUtility;
            _identity = identity;
            // The manager is created here rather than injected, so it can't be swapped through the
            // container; every call on this instance uses the same one.
            _filePropertyMgr = new FilePropertyMgr(new CommonManagedUtilsFactory());
        }

        public bool SupportsFilePropertiesUpdates { get { return false; } }

        public string ProviderId => IdentityStatic.ProviderIdString;
        public bool SupportsBlockProperty => false;

        /// <summary>
        /// Get Dynamic Display Name Provider ResourceManager
        /// to use as *DynamicDisplayName* as value in filepropertycustomdata.json
        /// </summary>
        /// <returns></returns>
        public ResourceManager GetCustomDisplayNameManager()
        {
            return null;
        }

        public byte[] GetThumbnailPropertyValueFromFile(string fileName)
        {
            return null;
        }
        public IGetFilePropertiesResult GetFileProperties(
              ISourceFile file
            , IProviderPropertyManager propertyManager
            , IFilePropertyCfgMgr filePropertyConfiguration)
        {
            List<PropertyUtil.IFilePropertyData> fileProperties = new List<PropertyUtil.IFilePropertyData>();

            // Fills fileProperties in place and reports how the read went; the list is read below
            // only when the status is Success.
            var result = _filePropertyMgr.GetFileProperties(file.FileName, fileProperties);

            List<IFileProperty> providerFileProperties = new List<IFileProperty>();
            List<IProviderPropertyResult> providerExceptions = new List<IProviderPropertyResult>();

            Exception ex = null;
            // Each failure status becomes an exception that names the file, except an unknown
            // status, whose message has no file name; a sharing violation has no dedicated
            // exception type and is raised as a plain Exception.
            switch (result)
            {
                case ResultStatus.AccessDenied:
                    ex = new UnauthorizedAccessException(string.Format(
                        Resource.AccessDeniedEx, file.FileName));
                    break;
                case ResultStatus.FileNotFound:
                    ex = new System.IO.FileNotFoundException(
                        string.Format(Resource.FileNotFoundEx, file.FileName));
                    break;
                case ResultStatus.SharingViolation:
                    ex = new Exception(string.Format(
                        Resource.FileLockViolationEx, file.FileName));
                    break;
                case ResultStatus.Success:
                    break;
                default:
                    ex = new System.Exception(Resource.UnknowEx);
                    break;
            }

            // On any read failure this returns at once with empty collections and
            // ProcessedWithErrors, so any properties the manager added before failing are dropped.
            if (ex != null)
            {
                return _fileOperationProviderTypesFactory.CreateGetFilePropertiesResult(
                    Array.Empty<IFileProperty>(),
                    Array.Empty<IProviderPropertyResult>(),
                    ProcessedStatus.ProcessedWithErrors, ex);
            }

            try
            {
                // Each definition is looked up by property id, property set id and data type,
                // together with the provider id string from the injected identity.
                foreach (var property in fileProperties)
                {
                    /*
                     * Find FileProperty and get from FilePropertyDefinition
                     * returns if there is no Property exist and throw exceptions 
                     */
                    var definitionResult = filePropertyConfiguration.GetFilePropertyDefinition(
                        property.PropertyId, property.PropertySetId, property.DataType,
                        _identity.ProviderIdString);

                    if (definitionResult.Success)
                    {
                        var resultProperty = definitionResult.FilePropertyDefinition;
                        // Value is set on the definition object the configuration returned, and
                        // that object is added as it is.
                        resultProperty.Value = property.PropertyValue;

                        providerFileProperties.Add(resultProperty);
                    }
                    else
                    {
                        // The utility receives the failed result's exception and definition; if it
                        // throws, the catch below ends the loop and the properties added so far
                        // are still returned.
                        _filePropertyUtility.HandleFilePropertyDefinitionResultException(
                            definitionResult.Exception, definitionResult.FilePropertyDefinition);
                    }
                }
            }
            catch (Exception exception)
            {
                // For example, with three properties where the second lookup fails and the utility
                // throws, the result holds the first property, ProcessedWithErrors and that
                // exception; the third property is never looked up.
                ex = exception;
            }

            // The status is Processed only when nothing was caught.
            return _fileOperationProviderTypesFactory.CreateGetFilePropertiesResult([.. providerFileProperties],
                [.. providerExceptions], !(ex is null)? ProcessedStatus.ProcessedWithErrors : ProcessedStatus.Processed, ex);
        }

        public IUpdateFilePropertiesResult UpdateFileProperties(
              ISourceFile file
            , IEnumerable<IFileProperty> fileProperties
            , IProviderPropertyManager propertyManager
            , IFilePropertyCfgMgr filePropertyConfiguration)
        {
            // Every argument is ignored, and the NotSupportedException names the provider.
            return _fileOperationProviderTypesFactory.CreateUpdateFilePropertiesResult(
                Array.Empty<IUpdatedFileProperty>(),
                Array.Empty<IProviderPropertyResult>(), ProcessedStatus.NotProcessed,
                new NotSupportedException(string.Format(Resource.UpdatePropertiesNotSupported,
                    IdentityStatic.ProviderName)));
        }
    }
}
