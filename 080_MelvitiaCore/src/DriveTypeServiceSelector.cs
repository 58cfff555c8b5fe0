/*
 * Picks the service registered for a drive-type key by delegating to a KeyedServiceSelector. That
 * selector is built once from the drive-type-to-service mappings, the service instances and the
 * provider's list of known drive types, and Select forwards each key unchanged.
 */
using System.Collections.Generic;
using Melvitia.Common.Utilities.DependencyInjection;

namespace Melvitia.Core
{
    public sealed class DriveTypeServiceSelector<TService> : IDriveTypeServiceSelector<TService>
    {
        private readonly IKeyedServiceSelector<string, TService> _keyedServiceSelector;

        public DriveTypeServiceSelector(IEnumerable<IDriveTypeToServiceType<TService>> driveTypeToServiceTypes, IEnumerable<TService> services, IDriveTypesProvider allDriveTypesProvider)
        {
            _keyedServiceSelector = new KeyedServiceSelector<string, TService>(driveTypeToServiceTypes, services, allDriveTypesProvider.DriveTypes);
        }

        public TService Select(string key) => _keyedServiceSelector.Select(key);
    }
}
