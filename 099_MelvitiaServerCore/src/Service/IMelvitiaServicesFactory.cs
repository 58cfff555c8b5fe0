using System.Threading.Tasks;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;
using Melvitia.Server.Core.Validators;


namespace Melvitia.Server.Core.Service
{
	/// <summary>
	/// Melvitia server factory interface
	/// </summary>
	internal interface IMelvitiaServicesFactory
	{
		/// <summary>
		/// Initializes the process validator
		/// </summary>
		IProcessValidator CreateProcessValidator();

		/// <summary>
		/// Creates DesktopConnectorServiceInternal
		/// </summary>
		/// <param name="context">Execution context</param>
		/// <param name="facilities">Facilities</param>
		/// <param name="connectorLoader">Connector loader for identifying proper DSConnectors</param>
		Task<IDesktopConnectorServiceInternal> CreateDesktopConnectorServiceInternalAsync(ExecutionContext context, IFacilities facilities, IDataSourceConnectorLoader connectorLoader);
	}
	/// <summary>
	/// Settings read by the services factory. They are kept apart from the factory so that whether
	/// external processes are validated can be supplied by configuration rather than fixed in the
	/// factory.
	/// </summary>
	internal interface IMelvitiaServicesFactorySettings
	{
		/// <summary>
		/// Gets the setting indicating whether a process validator should be initialized
		/// </summary>
		bool EnsureExternalProcessAllowed { get; }
	}
}
