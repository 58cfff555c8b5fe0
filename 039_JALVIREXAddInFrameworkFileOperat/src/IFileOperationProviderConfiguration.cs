using System;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews
{
	/// <summary>
	/// The configuration of a file operation provider.
	/// </summary>
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public interface IFileOperationProviderConfiguration : JALVIREX.AddIns.Contracts.IFileOperationProviderConfiguration
	{ 
		Guid UniqueId{get;}
		string DisplayName{get;}
		byte[] Icon{get;}
		EnabledStatusCfg Enabled{get;}
		IntegerCfg Instances{get;}
		ProcessesTypeCfg Processes{get;}
		BoolCfg LoadOnDemand{get;}
		IntegerCfg UnloadAfterMinutesOfInactivity{get;}


		BoolCfg ShowAboutInfo{get;}
		string Version{get;}
		byte[] BrandLogo{get;}
		string ReleaseInfo{get;}
		string Copyright{get;}
		string LicenseInfoSource{get;}
		string Credits{get;}
		References.IFileReferenceServiceConfiguration FileReferenceServiceConfiguration{get;}
		FileProperties.IFilePropertyServiceConfiguration FilePropertyServiceConfiguration{get;}
		ProviderProperty[] Properties();
	}

}
