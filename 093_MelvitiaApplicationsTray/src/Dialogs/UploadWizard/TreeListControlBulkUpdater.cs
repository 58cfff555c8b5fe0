using System;
using System.Diagnostics.CodeAnalysis;
using Melvitia.Common.Utilities;
using DevExpress.Mvvm.UI;
using DevExpress.Xpf.Grid;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// An implementation of <see cref="IBulkUpdater"/> for a WPF <see cref="TreeListControl"/> control.
    /// </summary>
    /// <remarks>
    /// This service wraps calls to BeginDataUpdate and EndDataUpdate to efficiently support Add/Remove/Clear
    /// operations on a collection backed by a TreeListControl. This service should not be used for standard
    /// synchronization of a collection to the UI.
    /// </remarks>
    /// <seealso cref="IBulkUpdater"/>
    [ExcludeFromCodeCoverage]
    internal sealed class TreeListControlBulkUpdater : ServiceBase, IBulkUpdater
    {
        /// <summary>
        /// Gets an attached TreeListControl used for bulk update operations.
        /// </summary>
        private TreeListControl TreeListControl => AssociatedObject as TreeListControl ?? throw new InvalidOperationException("AssociatedObject is not a TreeListControl.");

        public bool IsUpdating { get; private set; }

        /// <summary>
        /// The TreeListControl getter already throws when the associated object is not a
        /// TreeListControl, so attaching to any other control fails here.
        /// </summary>
        protected override void OnAttached()
        {
            if (TreeListControl == null)
            {
                throw new InvalidOperationException("This service can be attached only to the TreeListControl.");
            }

            base.OnAttached();
        }

        /// <summary>
        /// Returns a disposer; disposing it ends the data update and re-enables the control, so
        /// every BeginUpdate must be disposed exactly once.
        /// </summary>
        public IDisposable BeginUpdate()
        {
            IsUpdating = true;

            // The control's data update is begun before the control is disabled; EndUpdate undoes
            // the two steps in the same order.
            TreeListControl!.BeginDataUpdate();

            // We can't virtualize here, so do the next best thing and disable the control until the update is complete.
            TreeListControl!.IsEnabled = false;

            return new ActionDisposer(EndUpdate, reverse: false);
        }

        /// <summary>
        /// Wraps EndDataUpdate.
        /// </summary>
        private void EndUpdate()
        {
            IsUpdating = false;

            TreeListControl!.EndDataUpdate();

            // Re-enable control
            TreeListControl!.IsEnabled = true;
        }
    }
}
