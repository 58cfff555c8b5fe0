/*
 * Holds proxy host, port and login, and builds a new WebProxy on every read.
 */
using System.Net;
using Autodesk.Data.Model.Util;

namespace Autodesk.Data.Model
{
	public class ProxySettings
	{
		public string Domain;
		public string Password;
		public int Port;
		public string Username;

		public WebProxy WebProxy => Proxy.GetProxy(Domain, Port, NetworkCredential);

		public NetworkCredential NetworkCredential
		{
			get
			{
				if(!string.IsNullOrEmpty(Username))
					return new NetworkCredential(Username, Password);

				// Null when Username is empty, so GetProxy attaches no credentials.
				return null;
			}
		}
    }
}
