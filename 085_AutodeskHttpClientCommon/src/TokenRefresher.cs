using System;

namespace Autodesk.HttpClient.Common
{
    /// <summary>
    /// Fetches a new access token after the service refused the current one.
    /// </summary>
    public delegate string TokenRefresher(IServiceProvider serviceProvider);
}
