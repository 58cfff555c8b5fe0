using JALVIREX.Client.SDK;

namespace Melvitia.Core.Jalvirex;

public interface IJalvirexUtilities
{
    /// <summary>
    /// The started API; throws InvalidOperationException before the service starts and after it stops.
    /// </summary>
    IJalvirexApi JalvirexApi { get; }
}
