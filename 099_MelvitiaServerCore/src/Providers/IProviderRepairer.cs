using System;
using Autodesk.Common.IO;

namespace Melvitia.Server.Core.Providers
{
	/// <summary>
	/// Interface used by provider repairing to repair the main provider and bridges.
	/// </summary>
	internal interface IProviderRepairer
	{
		/// <summary>
		/// Repairs the main provider.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="providerToBeRepaired">Provider that needs to be repaired.</param>
		/// <param name="coreProviderRepair">Interface used to update the provider with the new datasource provider and add-in process.</param>
		void RepairMainProvider(CoreExecutionContext executionContext, CoreProvider providerToBeRepaired, ICoreProviderRepair coreProviderRepair);

		/// <summary>
		/// Repairs a bridge.
		/// </summary>
		/// <param name="executionContext">The current execution context.</param>
		/// <param name="bridgeWrapper">Bridge to be repaired.</param>
		void RepairBridge(CoreExecutionContext executionContext, BridgeWrapper bridgeWrapper);

		/// <summary>
		/// Creates a temporary disk provider.
		/// </summary>
		/// <param name="context">The current execution context.</param>
		/// <param name="root">The root path for the datasource.</param>
		/// <param name="workspaceIdToMirror">The content center we want to download from, or Guid.Empty to not download any.</param>
		/// <param name="finalDestinationRelativePath">The final destination relative path.</param>
		ICoreProvider CreateTemporaryDiskProvider(CoreExecutionContext context, string root, Guid workspaceIdToMirror, RelativePath finalDestinationRelativePath);
	}
}
