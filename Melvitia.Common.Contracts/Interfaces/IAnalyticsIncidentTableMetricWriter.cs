using System.Collections.Generic;
using System.ComponentModel;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IAnalyticsIncidentTableMetricWriter<TIncident>
{
    void WriteMetrics(AnalyticsEvent gaEvent, IEnumerable<TIncident> incidents);
}
