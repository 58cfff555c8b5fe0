using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;

namespace JALVIREX.Providers
{
    public interface IFileReferenceServiceEventsInvoker
    {
        void InvokePropertiesUpdated(IEnumerable<IProviderProperty> properties);
    }
}
