using System;
using System.ComponentModel;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Properties;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Wpf.Utils;

namespace Melvitia.Applications.Tray.Dialogs.ProjectSelection
{
    /// <summary>
    /// View model for the subscription entry.
    /// </summary>
    /// <seealso cref="EntryViewModel"/>
    internal class SubscriptionEntryViewModel : EntryViewModel
    {
        #region members

        private readonly Func<SubscriptionEntryViewModel, bool> _isSelectedCallback;
        private readonly Action<SubscriptionEntryViewModel, bool> _selectionCallback;
        private readonly bool _hasError;

        #endregion

        #region properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is selected; otherwise, <c>false</c>.
        /// </value>
        // ReSharper disable once UnusedMember.Local
        public bool IsSelected
        {
            // decoupling this View from logic back to the SelectionManager class
            get => _isSelectedCallback(this);
            // Selection state lives in the manager; this property only forwards reads and writes
            // through the callbacks.
            set => _selectionCallback(this, value);
        }

        /// <summary>
        /// False marks an item that failed to unsubscribe; the tooltip below then explains why it
        /// cannot be changed.
        /// </summary>
        public bool IsEnabled { get; }

        public string ToolTipText => IsEnabled
            ? string.Empty
            : Resources.ProjectSelectionFailedToUnsubscribeTooltip;

        /// <summary>
        /// Gets a value indicating whether this instance has error.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has error; otherwise, <c>false</c>.
        /// </value>
        // ReSharper disable once UnusedMember.Local
        public bool HasError => _hasError;

        /// <summary>
        /// Raises the change notice so bindings re-read IsSelected through the callback after the
        /// manager's state changed from elsewhere.
        /// </summary>
        public void ReevaluateIsSelected()
        {
            InvokePropertyChangedEvent(nameof(IsSelected));
        }

        #endregion

        #region constructors

        /// <summary>
        /// Gets the name of the parent
        /// </summary>
        public string ParentName { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionEntryViewModel" /> class.
        /// </summary>
        /// <param name="name">The name (ie. the display name of the folder).</param>
        /// <param name="parentViewModel">The parent view model.</param>
        /// <param name="folder">The remote folder.</param>
        /// <param name="hasError">Indicates whether there was an error while subscribing</param>
        /// <param name="isSelectedCallback">A method which recalculates the "selection" state of this item.</param>
        /// <param name="selectionCallback">A method which changes the state of this item.</param>
        /// <param name="enabled">Whether you can select or deselect this item.</param>

        public SubscriptionEntryViewModel(
            string name,
            EntryViewModel parentViewModel,
            RemoteFileSystemItem folder,
            bool hasError,
            Func<SubscriptionEntryViewModel, bool> isSelectedCallback,
            Action<SubscriptionEntryViewModel, bool> selectionCallback,
            bool enabled)
            : base(parentViewModel, name, parentViewModel.RemoteFileSystem, folder)
        {
            // These checks run after the base constructor, which already reads
            // parentViewModel.RemoteFileSystem, so a null parent fails there first.
            Check.IsNotNull(isSelectedCallback, nameof(isSelectedCallback));
            Check.IsNotNull(selectionCallback, nameof(selectionCallback));
            Check.IsNotNull(parentViewModel, nameof(parentViewModel));

            IsEnabled = enabled;
            ParentName = parentViewModel.Name;

            _hasError = hasError;
            _isSelectedCallback = isSelectedCallback;
            _selectionCallback = selectionCallback;

            // A subscription entry is a leaf, so any children the base class set up are dropped.
            Children.Clear();
        }

        /// <summary>
        /// Designer-only constructor: callbacks stay null, so reading or writing IsSelected on this
        /// instance would throw.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected SubscriptionEntryViewModel()
        {
            // Guards against use of this constructor outside the designer.
            WpfUtils.ValidateIsInDesignMode();

            ParentName = string.Empty;
            _isSelectedCallback = null;
            _selectionCallback = null;
        }

        #endregion
    }
}
