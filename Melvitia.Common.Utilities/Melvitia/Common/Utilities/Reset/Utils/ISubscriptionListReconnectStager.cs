using System.Collections.Generic;

namespace Melvitia.Common.Utilities.Reset.Utils;

public interface ISubscriptionListReconnectStager
{
    /// <returns>The project ids staged for reconnecting.</returns>
    IReadOnlyCollection<string> RunSubscriptionListReconnect(bool reconnectExistingProjects);
}
