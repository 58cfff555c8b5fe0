using System.Globalization;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.RemoteFileSystem.AccDocs.Utilities;

/// <summary>
/// Provider that allows us to return a consistent culture info instance.
/// </summary>
internal sealed class CultureInfoProvider : ICultureInfoProvider
{
    public CultureInfo GetCultureInfo()
    {
        // Read on every call, so a change to the thread culture is picked up.
        return CultureInfo.CurrentCulture;
    }

    /// <summary>
    /// Nothing needs setting up, because the culture is read on demand.
    /// </summary>
    public void Initialize()
    {
    }
}
