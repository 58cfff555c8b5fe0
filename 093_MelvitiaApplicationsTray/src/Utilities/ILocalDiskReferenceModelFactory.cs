/*
 * Creates a reference gatherer model that works over the local disk.
 */
using Melvitia.ReferenceExplorer.Interfaces;

namespace Melvitia.Applications.Tray.Utilities
{
    internal interface ILocalDiskReferenceModelFactory
    {
        IReferenceGathererModel CreateLocalDiskReferenceModel();
    }
}
