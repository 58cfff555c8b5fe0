/*
 * Declares a disposable cache of hub details that can be looked up by name or by WIP id. It can be
 * marked dirty, and an event is tied to that marking.
 */
using System;
using System.Collections.Generic;

namespace Melvitia.Connector.Forge.Common
{
    public interface IHubCache : IDisposable
    {
        event EventHandler CacheMarkedDirty;

        IHubDetails GetHubByName(string hubName);
        IHubDetails GetHubByWipId(string hubId);
        IEnumerable<IHubDetails> GetHubs();
        void SetCacheDirty();
    }
}
