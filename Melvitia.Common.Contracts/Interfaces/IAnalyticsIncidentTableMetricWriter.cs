using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IAnalyticsIncidentTableMetricWriter<TIncident>
{
    void WriteMetrics(AnalyticsEvent gaEvent, IEnumerable<TIncident> incidents);
}
