/*
 * Maps a requested resolver kind to a new InventorProjectResolver built over one or two project
 * locators. Both locators arrive wrapped in Lazy, so each is constructed only the first time a
 * kind that needs it is requested. That one instance is then reused by every later resolver, even
 * though each Create call returns a new resolver object.
 */
using System;
using System.Collections.Generic;
using Melvitia.Common.Contracts.Interfaces;
using JALVIREX.Client.SDK;

namespace Melvitia.Applications.Tray.Implementations.InventorProject
{
    /// <summary>
    /// 
    /// Creates <see cref="IInventorProjectResolver"/> instances for the requested way of locating projects
    /// 
    /// </summary>
    internal sealed class InventorProjectResolverFactory : IInventorProjectResolverFactory
    {
        private readonly IJalvirexApi _jalvirexApi;
        private readonly Lazy<InventorProjectUserSelectionLocator> _userSelectedLocator;
        private readonly Lazy<InventorProjectWorkspaceLocator> _workspaceLocator;

        /// <summary>
        /// Every argument is required, so a null one throws ArgumentNullException here at
        /// construction rather than later inside Create.
        /// </summary>
        public InventorProjectResolverFactory(IJalvirexApi jalvirexApi, Lazy<InventorProjectUserSelectionLocator> userSelectedLocator, Lazy<InventorProjectWorkspaceLocator> workspaceLocator)
        {
            _jalvirexApi = jalvirexApi ?? throw new ArgumentNullException(nameof(jalvirexApi));
            _userSelectedLocator = userSelectedLocator ?? throw new ArgumentNullException(nameof(userSelectedLocator));
            _workspaceLocator = workspaceLocator ?? throw new ArgumentNullException(nameof(workspaceLocator));
        }

        public IInventorProjectResolver Create(InventorProjectResolverType type)
        {
            InventorProjectResolver resolver;
            switch (type)
            {
                // Import (X86), the upload's data-set gatherer (COM) and the reference explorer
                // (InventorActiveDocument) run in a dialog, with the user at hand to pick the project.
                case InventorProjectResolverType.UserSelection:
                case InventorProjectResolverType.X86:
                case InventorProjectResolverType.COM:
                case InventorProjectResolverType.InventorActiveDocument:
                    resolver = new InventorProjectResolver(_jalvirexApi, new SingleEnumerable<IInventorProjectLocator>(_userSelectedLocator.Value));
                    break;
                // The sync engine's refresher (Remote) runs with no user at hand and no window.
                case InventorProjectResolverType.WorkspacePath:
                case InventorProjectResolverType.Remote:
                    resolver = new InventorProjectResolver(_jalvirexApi, new SingleEnumerable<IInventorProjectLocator>(_workspaceLocator.Value));
                    break;
                // Both locators are handed over in a fixed array, the workspace locator first and
                // the user-selection locator second. Reading both Value properties here forces
                // both Lazy instances to be created.
                case InventorProjectResolverType.WorkspacePathOrUserSelection:
                    resolver = new InventorProjectResolver(_jalvirexApi, new ArrayEnumerable<IInventorProjectLocator>(new IInventorProjectLocator[] { _workspaceLocator.Value, _userSelectedLocator.Value }));
                    break;
                // Any enum value not listed in the cases above ends here and throws
                // KeyNotFoundException instead of returning a resolver.
                default:
                    throw new KeyNotFoundException("Invalid key for InventorProjectResolverFactory");
            }

            return resolver;
        }
    }
}
