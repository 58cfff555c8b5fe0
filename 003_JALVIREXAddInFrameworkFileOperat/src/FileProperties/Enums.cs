using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace JALVIREX.AddInFramework.FileOperationProviders.HostViews.FileProperties {
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public enum ClassificationEnum {
		None = 0,
		Standard = 1,
		Custom = 2, 
	}
	
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public enum DataTypeEnum {
		Bool = 0,
		Numeric = 1,
		String = 2,
		DateTime = 3,
		Image = 4, 
	}
	
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public enum ReadWriteEnum {
		None = 0,
		Read = 1,
		ReadAndWrite = 2, 
	}
}
