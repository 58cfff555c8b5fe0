/*
 * Returns the single sign-on environment from the server core configuration settings each time it
 * is read.
 */
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Server.Core;

namespace Melvitia.Applications.Tray.Utilities
{
    internal sealed class EnvironmentProvider : IEnvironmentProvider
    {
        public SingleSignOnEnvironment Environment => Melvitia.Server.Core.Utils.ConfigurationSettings.SingleSignOnEnvironment;
    }
}
