/*
 * Holds a proxy user name and a SecureString password as public fields.
 */
using System;
using System.Security;

[assembly: CLSCompliant(true)]
namespace Autodesk.AdWebservices
{
	public class ManagedProxyCredentials
	{
        public string UserName;

        public SecureString Password;
	}
}
