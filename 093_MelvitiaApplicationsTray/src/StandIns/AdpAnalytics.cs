// Stand-in for the telemetry library's analytics handle (see AdpUtils.cs): the stand-in telemetry
// sends nothing, so the handle carries nothing.
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.StandIns
{
    internal sealed class AdpAnalytics : IAdpAnalytics
    {
    }
}
