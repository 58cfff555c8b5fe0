/*
 * Base for the services a provider offers: subclasses supply the add-in interface, service id,
 * thread safety and property handling, while the base fixes an Id.
 */
using System;
using System.Collections.Generic;

namespace JALVIREX.Core.Internal
{
    /// <summary>
    /// Abstraction of sub-services a <see cref="FileOperationProvider"/> offers
    /// </summary>
    internal abstract class FileService
    {
        public Guid Id { get; private set; }

        public string IdString { get { return Id.ToString(); } }

        public abstract FileOperationProviderServiceId OperationProviderServiceId { get; }
        public abstract Object ServiceInterface { get; }
        public abstract bool ThreadSafe { get; }

        public abstract void SetProperties(List<ProviderProperty> props);
        public abstract void UpdateProperties(List<ProviderProperty> props);

        public FileService(Guid? id)
        {
            // A passed id is kept, so a rebuilt service retains its old id; null gets a new Guid.
            Id = id.HasValue ? id.Value : Guid.NewGuid();
        }
    }
}
