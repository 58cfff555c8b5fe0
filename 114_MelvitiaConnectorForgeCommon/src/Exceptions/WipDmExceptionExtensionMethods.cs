/*
 * Tells whether an exception is a WIP DM access-denied failure. It counts only when an
 * HttpExpectedException wraps a WipDmException whose response status is 403 Forbidden; a bare
 * WipDmException, or any other wrapping, returns false.
 */
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.WipDm.Client;
using System;
using System.Net;

namespace Melvitia.Connector.Forge.Common.Exceptions
{
    public static class WipDmExceptionExtensionMethods
    {
        public static bool IsWipDmAccessDeniedException(this Exception ex)
        {
            if (ex is HttpExpectedException httpEx &&
                httpEx.InnerException is WipDmException wipDmEx &&
                wipDmEx.Response.StatusCode == HttpStatusCode.Forbidden)
            {
                return true;
            }
            return false;
        }
    }
}
