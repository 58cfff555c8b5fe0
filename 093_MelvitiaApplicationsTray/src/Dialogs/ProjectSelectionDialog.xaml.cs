/*
 * Hosts the project picker around a supplied view model, which becomes the data context. The view
 * model's error event is subscribed before the XAML is built and unsubscribed on close, and hubs
 * start loading as soon as the window is initialized. Tree expansion and top-level tab changes are
 * forwarded to the view model, and OK and Cancel set DialogResult. A reported error is shown in a
 * message box and then the dialog closes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Dialogs.ProjectSelection;
using Melvitia.Applications.Tray.Properties;
using Melvitia.Core;

namespace Melvitia.Applications.Tray.Dialogs
{
    /// <summary>
    /// Interaction logic for ProjectSelectionDialog.xaml
    /// </summary>
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public partial class ProjectSelectionDialog : Window
    {
        private readonly ProjectSelectionViewModel _viewModel;

        // Container Selection
        internal ProjectSelectionDialog(ProjectSelectionViewModel viewModel)
        {
            Check.IsNotNull(viewModel, nameof(viewModel));
            DataContext = viewModel;
            _viewModel = viewModel;
            SubscribeViewModelEvents();
            InitializeComponent();
        }

        private void SubscribeViewModelEvents()
        {
            _viewModel.OnErrorEncountered += OnErrorEncountered;
        }

        private void UnsubscribeViewModelEvents()
        {
            _viewModel.OnErrorEncountered -= OnErrorEncountered;
        }

        /// <summary>
        /// Being async void, this override returns at the first await, so the window goes on
        /// building while hubs load in the background.
        /// </summary>
        protected override async void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            await _viewModel.LoadHubsAsync(CancellationToken.None);
        }

        private void OnOkClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void OnCancelClicked(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private async void treeViewBrowser_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded bubbles up from nested items, so the item that actually expanded comes from
            // OriginalSource; items whose data is not an EntryViewModel are ignored.
            if (((TreeViewItem)e.OriginalSource).DataContext is EntryViewModel entryViewModel)
            {
                await _viewModel.ExpandEntryViewModelAsync(entryViewModel, CancellationToken.None);
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged also bubbles up from selectors inside the tabs; only events raised
            // by this TabControl itself pass this check.
            if (!(sender is TabControl tabControl) || e.OriginalSource != sender)
            {
                return;
            }

            _viewModel.TabChangedCommand.Execute(tabControl.SelectedIndex);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Detaches the error handler so the view model no longer holds a reference to this
            // closed window.
            UnsubscribeViewModelEvents();
            base.OnClosed(e);
        }

        private void OnErrorEncountered(string errorMessage)
        {
            System.Windows.MessageBox.Show(this, errorMessage, Properties.Resources.Error, MessageBoxButton.OK,
                MessageBoxImage.Hand);
            Close();
        }
    }
}
