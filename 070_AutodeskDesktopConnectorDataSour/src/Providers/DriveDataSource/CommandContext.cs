namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    using System.Collections.Generic;
    using System.Linq;
    using System;

    /// <summary>
    /// The context the command is executing in.
    /// </summary>
    public class CommandContext
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandContext"/> class
        /// </summary>
        /// <param name="providerContext">The Wcf provider context object.</param>
        internal CommandContext(Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400.CommandContext providerContext)
        {
            // A null Items array leaves SelectedItems null, not empty. Each item is wrapped
            // directly, with no IsNull check per element.
            this.SelectedItems = providerContext.Items?.Select(i => new Item(i)).ToArray();
            // The container uses IsNull to show that there is no current folder. In that case
            // CurrentFolder is null.
            this.CurrentFolder = providerContext.Container.IsNull ? null : new Item(providerContext.Container);
            // The window handle is passed through unchanged. It may be zero when the host supplies
            // no window.
            this.ParentWindowHandle = providerContext.ParentHwnd;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandContext"/> class.
        /// </summary>
        /// <param name="selectedItems">The selected items.</param>
        /// <param name="currentFolder">The current folder.</param>
        /// <param name="parentWindowHandle">The context to place context menu relative to.</param>
        public CommandContext(
            IEnumerable<Item> selectedItems,
            Item currentFolder,
            IntPtr parentWindowHandle)
        {
            // The selection is stored as given, without copying. SelectedItems can therefore
            // reflect later changes to the caller's collection.
            this.SelectedItems = selectedItems;
            this.CurrentFolder = currentFolder;
            this.ParentWindowHandle = parentWindowHandle;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the selected items.
        /// </summary>
        /// <value>
        /// The selected items.
        /// </value>
        public IEnumerable<Item> SelectedItems { get; }

        /// <summary>
        /// Gets the Current Folder.
        /// </summary>
        /// <value>
        /// The Current Folder.
        /// </value>
        public Item CurrentFolder { get; }

        /// <summary>
        /// Gets a handle to the window that triggered the command.
        /// Can be used to center a backup dialog on top of this window.
        /// </summary>
        /// <value>
        /// The parent window handle.
        /// </value>
        public IntPtr ParentWindowHandle { get; }
        #endregion
    }
}
