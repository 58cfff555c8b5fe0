using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties
{
	/// <summary>
	/// GetFilePropertiesResult
	/// </summary>
	[Serializable]
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public struct GetFilePropertiesResult : IGetFilePropertiesResult
	{
		#region Fields
	
		private FileProperty[] _fileProperties;
		private ProviderPropertyResult[] _resultProperties;
		private ProcessedStatus _processedStatus;
		private Exception _exception;
		#endregion
		#region Constructor
	
		/// <summary>
		/// Public Constructor for GetFilePropertiesResult
		/// </summary>
		public GetFilePropertiesResult(FileProperty[] fileProperties, ProviderPropertyResult[] resultProperties, ProcessedStatus processedStatus, Exception exception)
		{
			_fileProperties = fileProperties;
			_resultProperties = resultProperties;
			_processedStatus = processedStatus;
			_exception = exception;
		}
		#endregion
		#region Properties
	
		/// <summary>
		/// Gets the ProviderPropertyResult
		/// </summary>
		public ProviderPropertyResult[] ResultProperties { get { return _resultProperties; } }
		/// <summary>
		/// Gets the FileProperty
		/// </summary>
		public FileProperty[] FileProperties { get { return _fileProperties; } }
		/// <summary>
		/// Gets the ProcessedStatus
		/// </summary>
		public ProcessedStatus ProcessedStatus { get { return _processedStatus; } }
		/// <summary>
		/// Gets the Exception
		/// </summary>
		public Exception Exception { get { return _exception; } }
		#endregion
		IEnumerable<IProviderPropertyResult> IGetFilePropertiesResult.ResultProperties
		{
			get
			{
				return TypeConversionToContractExtensions.ConvertMafCollectionToContract<ProviderPropertyResult, IProviderPropertyResult>(this.ResultProperties);
			}
		}
		IEnumerable<IFileProperty> IGetFilePropertiesResult.FileProperties
		{
			get
			{
				return TypeConversionToContractExtensions.ConvertMafCollectionToContract<FileProperty, IFileProperty>(this.FileProperties);
			}
		}
		JALVIREX.AddIns.Contracts.ProcessedStatus IGetFilePropertiesResult.ProcessedStatus
		{
			get
			{
				return TypeConversionToContractExtensions.ConvertProcessedStatusToContract(this.ProcessedStatus);
			}
		}
	}
}
