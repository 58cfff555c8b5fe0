using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties
{
	/// <summary>
	/// UpdatedFileProperty
	/// </summary>
	[Serializable]
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public struct UpdatedFileProperty : IUpdatedFileProperty
	{
		#region Fields
	
		private FileProperty _property;
		private FileState _status;
		private string _description;
		private Exception _exception;
	
		#endregion

		#region Constructor
	
		/// <summary>
		/// Public Constructor for UpdatedFileProperty
		/// </summary>
		public UpdatedFileProperty(FileProperty property, FileState status, string description, Exception exception)
		{
			_property = property;
			_status = status;
			_description = description;
			_exception = exception;
		}
		#endregion
		#region Properties
	
		/// <summary>
		/// Gets the FileProperty
		/// </summary>
		public FileProperty Property { get { return _property; } }
		/// <summary>
		/// Gets the FileState
		/// </summary>
		public FileState Status { get { return _status; } }
		/// <summary>
		/// Gets the Description
		/// </summary>
		public string Description { get { return _description; } }
		/// <summary>
		/// Gets the Exception
		/// </summary>
		public Exception Exception { get { return _exception; } }
		#endregion
		IFileProperty IUpdatedFileProperty.Property
		{
			get
			{
				return this.Property;
			}
		}
		JALVIREX.AddIns.Contracts.FileState IUpdatedFileProperty.Status
		{
			get
			{
				return TypeConversionToContractExtensions.ConvertFileStateToContract(this.Status);
			}
		}
	}
	/// <summary>
	/// UpdateFilePropertiesResult
	/// </summary>
	[Serializable]
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public struct UpdateFilePropertiesResult : IUpdateFilePropertiesResult
	{
		#region Fields
	
		private UpdatedFileProperty[] _updatedFileProperties;
		private ProviderPropertyResult[] _providerPropertyResults;
		private ProcessedStatus _processedStatus;
		private Exception _exception;
	
		#endregion

		#region Constructor
	
		/// <summary>
		/// Public Constructor for UpdateFilePropertiesResult
		/// </summary>
		public UpdateFilePropertiesResult(UpdatedFileProperty[] updatedFileProperties, ProviderPropertyResult[] providerPropertyResults, ProcessedStatus processedStatus, Exception exception)
		{
			_updatedFileProperties = updatedFileProperties;
			_providerPropertyResults = providerPropertyResults;
			_processedStatus = processedStatus;
			_exception = exception;
		}
		#endregion
		#region Properties
	
		/// <summary>
		/// Gets the UpdatedFileProperty
		/// </summary>
		public UpdatedFileProperty[] UpdatedFileProperties { get { return _updatedFileProperties; } }
		/// <summary>
		/// Gets the ProviderPropertyResult
		/// </summary>
		public ProviderPropertyResult[] ProviderPropertyResults { get { return _providerPropertyResults; } }
		/// <summary>
		/// Gets the ProcessedStatus
		/// </summary>
		public ProcessedStatus ProcessedStatus { get { return _processedStatus; } }
		/// <summary>
		/// Gets the Exception
		/// </summary>
		public Exception Exception { get { return _exception; } }
		#endregion
		IEnumerable<IProviderPropertyResult> IUpdateFilePropertiesResult.ProviderPropertyResults
		{
			get
			{
				return TypeConversionToContractExtensions.ConvertMafCollectionToContract<ProviderPropertyResult, IProviderPropertyResult>(this.ProviderPropertyResults);
			}
		}
		JALVIREX.AddIns.Contracts.ProcessedStatus IUpdateFilePropertiesResult.ProcessedStatus
		{
			get
			{
				return TypeConversionToContractExtensions.ConvertProcessedStatusToContract(this.ProcessedStatus);
			}
		}
		IEnumerable<IUpdatedFileProperty> IUpdateFilePropertiesResult.UpdatedFileProperties
		{
			get
			{
				return TypeConversionToContractExtensions.ConvertMafCollectionToContract<UpdatedFileProperty, IUpdatedFileProperty>(this.UpdatedFileProperties);
			}
		}
	}
}
