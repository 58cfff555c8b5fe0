/*
 * Builds two lookup tables between the host application's property definitions and the Windows
 * property system's descriptions for one drive. The constructor asks the host for three lists
 * (general, tooltip and details panel), merges them so that each Id is mapped once, and resolves
 * each Id to a PropertyDescription. Ids that fail to resolve are logged and kept with a null
 * description. After construction, GetApiDescription maps an Id to its description and
 * GetShellDefinition maps a description's canonical name back to the definition. Both tables are
 * concurrent dictionaries, so lookups can run from several shell threads at once.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using Autodesk.Common.Logging;
using Autodesk.Extensions;

using Melvitia.Common.Contracts.Shell.Interfaces;

using callback.ShellBoost.Core.WindowsPropertySystem;

namespace Melvitia.ShellBoost
{
    /// <summary>
    /// This class helps map "application defined" shell properties to the shell API's canonically defined properties.
    /// </summary>
    internal class ShellPropertyMapper : IShellPropertyMapper
    {
        /// <summary>
        /// May be null; every log call below goes through the null-conditional operator.
        /// </summary>
        private readonly ILogger _logger;
        private readonly string _hostDriveName;
        /// <summary>
        /// Keyed by definition Id. A null value means the Id is known but has no system
        /// description, so a later lookup returns null without logging again.
        /// </summary>
        private readonly ConcurrentDictionary<string, PropertyDescription> _shellToApi;
        /// <summary>
        /// Keyed by PropertyDescription.CanonicalName. Only resolved descriptions get an entry
        /// here.
        /// </summary>
        private readonly ConcurrentDictionary<string, IShellPropertyDefinition> _apiToShell;
        
        /// <summary>
        /// The drive name is required because it goes into every error message. The drive Id only
        /// builds the execution context passed to the host.
        /// </summary>
        public ShellPropertyMapper(ILogger logger, IShellHostApplication hostApplication, System.Guid hostDriveId, string hostDriveName)
        {
            Check.IsNotNullOrWhitespace(hostDriveName, nameof(hostDriveName));
            
            _logger = logger;
            _hostDriveName = hostDriveName;
            _shellToApi = new ConcurrentDictionary<string, PropertyDescription>(System.StringComparer.InvariantCulture);
            _apiToShell = new ConcurrentDictionary<string, IShellPropertyDefinition>(System.StringComparer.InvariantCulture);

            // Get all interested shell definitions
            PropertyDefinitions = hostApplication.GetPropertyDefinitions(new ShellExecutionContext(hostDriveId, System.IntPtr.Zero)).ToList();

            // A null list from the host becomes an empty sequence, so the merge below never has to
            // check for null.
            TooltipPropertyDefinitions =
                hostApplication.GetTooltipPropertyDefinitions(new ShellExecutionContext(hostDriveId, System.IntPtr.Zero)) ?? Enumerable.Empty<IShellPropertyDefinition>();
            DetailsPanelPropertyDefinitions =
                hostApplication.GetDetailsPanelPropertyDefinitions(new ShellExecutionContext(hostDriveId, System.IntPtr.Zero)) ?? Enumerable.Empty<IShellPropertyDefinition>();
            
            // The definitions are grouped by Id and the first of each group is kept. Because the
            // lists are concatenated general first, then tooltip, then details panel, an Id in
            // both the general and tooltip lists is mapped using its general definition.
            foreach (var shellDefinition in PropertyDefinitions
                .Concat(TooltipPropertyDefinitions)
                .Concat(DetailsPanelPropertyDefinitions)
                .ToLookup(p => p.Id)
                .Select(p => p.First()))
            {
                // Get their system definitions
                var description = PropertySystem.GetPropertyDescription(shellDefinition.Id, false);
                // A missing description is only logged. The Id is still stored below with a null
                // value.
                if (description == null)
                {
                    _logger?.Log(LogType.Error, (IEnumerable<string>)null, (IEnumerable<KeyValuePair<string, string>>)null, "Failed to retrieve shell property description {PropertyDescription} for drive {DriveName}", shellDefinition.Id, _hostDriveName);
                }

                // Derived Ids are only checked, and a failure is logged. They are not added to
                // either table.
                foreach (var derivedPropertyId in shellDefinition.DerivedPropertyIds)
                {
                    if (PropertySystem.GetPropertyDescription(derivedPropertyId, false) == null)
                    {
                        _logger?.Log(LogType.Error, (IEnumerable<string>)null, (IEnumerable<KeyValuePair<string, string>>)null, "Failed to retrieve derived shell property description {DerivedPropertyId} for drive {DriveName}", derivedPropertyId, _hostDriveName);
                    }
                }

                // Let PropertyDescription objects be null where we fail to retrieve one.
                _shellToApi[shellDefinition.Id] = description;
                // If two definitions resolve to the same canonical name, the later one overwrites
                // the earlier one in this reverse table.
                if (description != null)
                {
                    _apiToShell[description.CanonicalName] = shellDefinition;
                }
            }
        }

        public IEnumerable<IShellPropertyDefinition> PropertyDefinitions { get; }
        
        public IEnumerable<IShellPropertyDefinition> TooltipPropertyDefinitions { get; }
        
        public IEnumerable<IShellPropertyDefinition> DetailsPanelPropertyDefinitions { get; }
        
        /// <summary>
        /// Get the description of the NSE shell property associated with the host shell property's description.
        /// </summary>
        public PropertyDescription GetApiDescription(IShellPropertyDefinition shellDefinition)
        {
            // A hit may return null when the Id was known but its description could not be
            // resolved.
            if (_shellToApi.TryGetValue(shellDefinition.Id, out var desc))
            {
                return desc;
            }

            _logger?.Log(LogType.Error, (IEnumerable<string>)null, (IEnumerable<KeyValuePair<string, string>>)null, "Failed to get api property description associated with shell property definition {ShellPropertyDefinition} for drive {DriveName}", shellDefinition.Id, _hostDriveName);
            
            // An Id that was never mapped is stored as null, so the next call for it hits the
            // branch above and does not log again.
            _shellToApi[shellDefinition.Id] = null;
            
            return null;
        }

        /// <summary>
        /// Gets the application description for the shell property associated with the given property description.
        /// </summary>
        public IShellPropertyDefinition GetShellDefinition(PropertyDescription propertyDescription)
        {
           // Returns null when the canonical name was never mapped. The description itself must be
           // non-null, because its CanonicalName is read directly.
           return _apiToShell.TryGetValue(propertyDescription.CanonicalName, out var value) ? value : null;
        }
    }
}
