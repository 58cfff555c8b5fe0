using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Melvitia.Common.Utilities;

/// <summary>A read-only view of a list; later changes of the list show through it.</summary>
public sealed class TheReadOnlyCollection<T> : ReadOnlyCollection<T>
{
    public TheReadOnlyCollection(IList<T> list)
        : base(list)
    {
    }
}
