using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties
{
	/// <summary>
	/// Defines the interface to manage the configuration of the <see cref="IFilePropertyService"/>.
	/// </summary>
	[GeneratedCode("PipelineBuilder", "1.0.0.0")]
	public interface IFilePropertyServiceConfiguration : JALVIREX.AddIns.Contracts.IFilePropertyServiceConfiguration
	{
		/// <summary>
		/// Indicates whether the provider supports being configured once it's loaded.
		/// </summary>
		BoolCfg SupportCustomConfiguration { get; }

		EnabledStatusCfg Enabled { get; }
		BoolCfg CacheEnabled { get; }
		BoolCfg ThreadSafe { get; }
		StringsCfg SupportedExtensions { get; }
		StringsCfg UnsupportedExtensions { get; }
		IntegerCfg Priority { get; }
		ProviderProperty[] Properties();
	}

}
