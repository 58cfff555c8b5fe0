/*
 * Each call creates a new Inventor project resolver of type InventorActiveDocument and builds a
 * new LocalDiskReferenceModel from it. All models share the one injected reference gatherer.
 */
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.ReferenceExplorer.Interfaces;
using static Melvitia.Common.Contracts.Interfaces.InventorProjectResolverType;

namespace Melvitia.Applications.Tray.Utilities
{
    internal sealed class LocalDiskReferenceModelFactory : ILocalDiskReferenceModelFactory
    {
        private readonly ILocalReferenceGatherer _referenceGatherer;
        private readonly IInventorProjectResolverFactory _inventorProjectResolverFactory;

        public LocalDiskReferenceModelFactory(ILocalReferenceGatherer referenceGatherer, IInventorProjectResolverFactory inventorProjectResolverFactory)
        {
            _referenceGatherer = referenceGatherer;
            _inventorProjectResolverFactory = inventorProjectResolverFactory;
        }

        public IReferenceGathererModel CreateLocalDiskReferenceModel()
        {
            var inventorProjectResolver = _inventorProjectResolverFactory.Create(InventorActiveDocument);
            return new LocalDiskReferenceModel(_referenceGatherer, inventorProjectResolver);
        }
    }
}
