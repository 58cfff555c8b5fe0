using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.HostViews
{
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public interface IFileOperationProvider : JALVIREX.AddIns.Contracts.IFileOperationProvider
	{
		References.IFileReferenceService FileReferenceService{get;}
		FileProperties.IFilePropertyService FilePropertyService{get;}
		void Initialize(IInitializationContext initContext);
	}
}
