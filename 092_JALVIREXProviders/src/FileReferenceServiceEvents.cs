/*
 * Raises PropertiesUpdated with the changed properties when the invoker method is called; one
 * object serves both the raising and the subscribing interface, and having no subscribers is a
 * no-op.
 */
using JALVIREX.AddIns.Contracts;
using System;
using System.Collections.Generic;

#nullable disable

namespace JALVIREX.Providers
{
    public sealed class FileReferenceServiceEvents : IFileReferenceServiceEventsInvoker, IFileReferenceServiceEvents
    {
        public event Action<IEnumerable<IProviderProperty>> PropertiesUpdated;

        public void InvokePropertiesUpdated(IEnumerable<IProviderProperty> properties)
        {
            PropertiesUpdated?.Invoke(properties);
        }
    }
}
