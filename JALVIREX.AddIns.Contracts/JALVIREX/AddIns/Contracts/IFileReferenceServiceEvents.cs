using System;
using System.Collections.Generic;

namespace JALVIREX.AddIns.Contracts
{
    public interface IFileReferenceServiceEvents
    {
        event Action<IEnumerable<IProviderProperty>> PropertiesUpdated;
    }
}
