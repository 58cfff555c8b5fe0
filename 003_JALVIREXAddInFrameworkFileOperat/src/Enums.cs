using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace JALVIREX.AddInFramework.FileOperationProviders.HostViews {
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public enum EnabledStatus {
		False = 0,
		True = 1,
		Never = 2, 
	}
	
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public enum FileState {
		NotProcessed = 0,
		Updated = 1,
		Failed = 2,
		NoUpdateNeeded = 3, 
	}
	
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public enum ProcessedStatus {
		NotProcessed = 0,
		ProcessedWithErrors = 1,
		Processed = 2, 
	}
	
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public enum ProcessesType {
		Single = 0,
		PerInstance = 1, 
	}
	
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public enum PropertyDataType {
		Bool = 0,
		Integer = 1,
		String = 2, 
	}
	
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public enum UpdateSupport {
		False = 0,
		True = 1, 
	}
}
