/*
 * Declares a single check that reports a configuration problem as an Exception.
 */
using System;
using Melvitia.Common.Utilities;

namespace Melvitia.Applications.Tray
{
    internal interface IApplicationConfiguration
    {
        Exception CheckForConfigurationError();
    }
}
