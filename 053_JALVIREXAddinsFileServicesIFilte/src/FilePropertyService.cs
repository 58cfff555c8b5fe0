/*
 * Reads a file's properties through an IFilter wrapper and maps them to add-in FileProperty
 * results. The native error code picks one of two paths. It either returns an empty error result,
 * or it goes on to look up each raw property in the configuration manager and keep the matches.
 * The ReturnBasicPropertiesIfIFilterNotFound provider setting decides whether a missing IFilter
 * counts as an error. When the setting is a provider property, the outcome is reported back under
 * the IFilterNotFoundResult name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JALVIREX.SDK.Common;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.Providers.Contracts;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;
using JALVIREX.AddIns.Contracts;
using System.Runtime.Remoting.Messaging;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Legacy;
using ProviderPropertyResult = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult;
using ProcessedStatus = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProcessedStatus;

namespace JALVIREX.Addins.FileServices.IFilter
{
	public class FilePropertyService
    {
		/// <summary>
		/// In declaration order these are 0 to 4. The raw codes 0 to 3 tested in the switch below
		/// line up with None through ObjectAccessError.
		/// </summary>
		private enum ErrorCode
		{
			None,
			IFilterNotFound,
			ObjectCorruptError,
			ObjectAccessError,
			NotSupported
		}
		/// <summary>
		/// Passing false turns off Lazy's thread synchronization, so the first read of Instance
		/// builds the service without locking.
		/// </summary>
		private static readonly Lazy<FilePropertyService> lazy = new Lazy<FilePropertyService>(() => new FilePropertyService(), false);

		public static FilePropertyService Instance => lazy.Value;

		public GetFilePropertiesResult GetFileProperties(SourceFile file, ProviderPropertyManagerInstance propertyManagerInstance, IFilePropertyCfgMgr propertyCfg, string providerId)
        {
			if (propertyManagerInstance == null)
			{
				throw new ArgumentNullException(nameof(propertyManagerInstance));
			}
			if (propertyCfg == null)
			{
				throw new ArgumentNullException(nameof(propertyCfg));
			}
			// A new wrapper is created on each call, so no native state carries over between
			// files.
			IFilterWrapper.IFilterWrapper iFilterWrapper = new IFilterWrapper.IFilterWrapper(new global::Common.ManagedUtils.CommonManagedUtilsFactory());
			int outErrorCode;
			global::Common.ManagedUtils.PropertyUtil.IFilePropertyData[] filePropertyData;
			try
			{
				filePropertyData = iFilterWrapper.GetFileProperties(file.FileName, out outErrorCode);
			}
			catch (Exception ex)
			{
				// Any wrapper failure is rethrown with the initialization message, keeping the
				// original as the inner exception.
				throw new Exception(Resource.IFilterInitializationError, ex);
			}
			ProviderPropertyValue providerPropertyValue = propertyManagerInstance.GetProperty(ProviderPropertyNames.ReturnBasicPropertiesIfIFilterNotFound);
			bool returnBasicProperties = providerPropertyValue.GetValueAsBool();
			Exception exception = null;
			bool iFilterNotFound = false;
			switch (outErrorCode)
			{
				case 3:
					exception = new Exception(string.Format(Resource.IFilterObjectAccessError, file.FileName));
					break;
				case 2:
					exception = new Exception(string.Format(Resource.IFilterObjectCorruptError, file.FileName));
					break;
				// With the setting on, a missing IFilter is not an error. For example, code 1 with
				// the setting true goes on, with iFilterNotFound set to true. With the setting
				// false, the call returns the empty error result instead.
				case 1:
					iFilterNotFound = true;
					if (!returnBasicProperties)
					{
						exception = new Exception(Resource.IFilterNotFound);
					}
					break;
				case 0:
					break;
				default:
					exception = new Exception(string.Format(Resource.IFilterUnknownException, outErrorCode));
					break;
			}
			List<ProviderPropertyResult> providerPropertyResults = new List<ProviderPropertyResult>();
			List<FileProperty> fileProperties = new List<FileProperty>();
			// Error outcomes return empty arrays with ProcessedWithErrors; nothing from
			// filePropertyData is used.
			if (exception != null)
			{
				return new GetFilePropertiesResult(Array.Empty<FileProperty>(), Array.Empty<ProviderPropertyResult>(), ProcessedStatus.ProcessedWithErrors, exception);
			}
			Exception resultException = null;
			try
			{
				if (providerPropertyValue.IsProviderProperty)
				{
					// Reports "True" only when the code was 1 and processing went on anyway,
					// otherwise "False".
					providerPropertyResults.Add(new ProviderPropertyResult(providerPropertyValue.Property.PropertyResult.Name, iFilterNotFound ? "True" : "False", true, TraceEventType.Information, string.Empty));
				}

				if (filePropertyData != null)
				{
					foreach (global::Common.ManagedUtils.PropertyUtil.IFilePropertyData propertyData in filePropertyData)
					{
						IFilePropertyDefinitionResult filePropertyDefinition = propertyCfg.GetFilePropertyDefinition(propertyData.PropertyId, propertyData.PropertySetId, propertyData.DataType, providerId);
						// Only definitions that resolve get the raw value and are added to the
						// output. Failed lookups go to the utility handler and are left out.
						if (filePropertyDefinition.Success)
						{
							IFileProperty fileProperty = filePropertyDefinition.FilePropertyDefinition;
							fileProperty.Value = propertyData.PropertyValue;
							FileProperty item = fileProperty.ConvertFilePropertyToMaf();
							fileProperties.Add(item);
						}
						else
						{
							FileProperty filePropDef = filePropertyDefinition.FilePropertyDefinition.ConvertFilePropertyToMaf();
							FilePropertyUtilily.HandleFilePropertyDefinitionResultException(filePropertyDefinition.Exception, filePropDef);
						}
					}
				}
			}
			catch (Exception processingException)
			{
				// A failure part way through discards any properties already mapped and returns
				// empty arrays.
				return new GetFilePropertiesResult(Array.Empty<FileProperty>(), Array.Empty<ProviderPropertyResult>(), ProcessedStatus.ProcessedWithErrors, processingException);
			}
			// resultException is never assigned on this path, so the successful result carries
			// null.
			return new GetFilePropertiesResult(fileProperties.ToArray(), providerPropertyResults.ToArray(), ProcessedStatus.Processed, resultException);
		}
	}
}
