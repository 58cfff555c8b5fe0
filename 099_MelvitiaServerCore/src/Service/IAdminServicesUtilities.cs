using System.Collections.Generic;
using Melvitia.Server.Core.Utils;

namespace Melvitia.Server.Core.Service
{
	/// <summary>
	/// Utilities for administrative services.
	/// </summary>
	internal interface IAdminServicesUtilities
	{
		/// <summary>
		/// Starts the Windows services that the application depends on.
		/// </summary>
		/// <param name="windowsServiceNames">The names of the Windows services to start.</param>
		/// <returns>The result of starting the services.</returns>
		AdminServicesUtilities.StartDependentWindowsServicesResult StartDependentWindowsServices(List<string> windowsServiceNames);
	}
}
