using System;
using System.Net;

namespace Autodesk.Data.Model.Util
{
	// This class contains methods for determining and creating proxy definitions
	public static class Proxy
	{
		/// <summary>
		/// Method to create a web proxy with the specified domain and port. Optionally apply credentials as well.
		/// <br/>
		/// <br/>
		/// <b>Credential</b> is only applied in the instance that a value is passed in.
		/// </summary>
		/// <param name="Domain">FQDN or domain name of the server to which the consumer will proxy requests through to their eventual destination</param>
		/// <param name="Port">Port on the associated server</param>
		/// <param name="Credential">Optional credential to use when logging into the associated server</param>
		/// <returns></returns>
		public static WebProxy GetProxy(String Domain, Int32 Port, NetworkCredential Credential = null)
		{
			// Proxy for the given host and port; no credentials are set unless one is supplied.
			var SystemProxySettings = new WebProxy(Domain, Port);

			// Assigned only when non-null, so the proxy's credential setting is left untouched
			// otherwise.
			if (Credential != null)
			{
				SystemProxySettings.Credentials = Credential;
			}

			return SystemProxySettings;
		}
	}
}
