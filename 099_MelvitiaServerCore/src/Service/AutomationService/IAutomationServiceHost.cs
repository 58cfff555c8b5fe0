using System.Threading.Tasks;
using Melvitia.Server.Core.Service.DesktopConnectorService.vtip;

namespace Melvitia.Server.Core.Service.AutomationService
{
	/// <summary>
	/// The DataSource service automation host interface
	/// </summary>
	internal interface IAutomationServiceHost
	{
		/// <summary>
		/// Start the WCF Service
		/// </summary>
		/// <param name="desktopConnectorService">The desktop connector instance</param>
		/// <returns>An awaitable task for starting the internal WCF service.</returns>
		Task<IAutomationService> StartServiceAsync(IDesktopConnectorServiceInternal desktopConnectorService);
		
		/// <summary>
		/// Stop the WCF Service
		/// </summary>
		/// <returns>An awaitable task for stopping the internal WCF service.</returns>
		Task StopServiceAsync();
	}
}
