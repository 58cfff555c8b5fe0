using System;

namespace CloudFileApi
{
    public interface IStructuredStorageApiChangeFilterSettings
    {
        TimeSpan LastModifiedConstraint { get; }
    }
}
