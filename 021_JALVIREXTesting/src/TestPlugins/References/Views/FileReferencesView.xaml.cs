/*
 * Code-behind for the file references grid, relaying user actions to the FileReferencesViewModel
 * held in DataContext. Escape clears the selection. A double-click on row content with exactly one
 * row selected opens the edit dialog for that reference. Each selection change mirrors the grid
 * selection into each item's IsSelected flag, then tells the view model. Exceptions in the mouse
 * and selection handlers are shown in an error message box instead of propagating.
 */
using JALVIREX.Testing.TestPlugins.References.Data;
using JALVIREX.Testing.TestPlugins.References.ViewModels;
using JALVIREX.PresentationFramework.Services;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace JALVIREX.Testing.TestPlugins.References.Views
{
    /// <summary>
    /// Interaction logic for FileReferencesView.xaml
    /// </summary>
    public partial class FileReferencesView : UserControl
    {
        public FileReferencesView()
        {
            InitializeComponent();
        }

        private void FileReferencesGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // UnselectAll raises SelectionChanged when rows were selected, so the IsSelected
                // flags are cleared by the handler below.
                FileReferencesGrid.UnselectAll();
            }
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                System.Windows.IInputElement elementUnderMouse = e.MouseDevice.DirectlyOver;
                if (elementUnderMouse != null && elementUnderMouse is System.Windows.FrameworkElement)
                {
                    // Requiring a FileReference DataContext under the pointer lets only clicks on
                    // row content through, not clicks on parts of the grid bound to something
                    // else.
                    if ((elementUnderMouse as System.Windows.FrameworkElement).DataContext is FileReference)
                    {
                        DataGrid dataGrid = sender as DataGrid;
                        // With several rows selected nothing opens, since the dialog edits a
                        // single reference.
                        if (dataGrid != null && dataGrid.SelectedItems != null && dataGrid.SelectedItems.Count == 1)
                        {
                            FileReference fileReference = dataGrid.SelectedItem as FileReference;
                            if (fileReference != null)
                            {
                                // If DataContext is not a FileReferencesViewModel this is null,
                                // and the resulting exception is caught and shown below.
                                FileReferencesViewModel fileReferencesViewModel = this.DataContext as FileReferencesViewModel;
                                fileReferencesViewModel.ShowEditFileReferenceDialog(fileReference);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBoxService.ShowError(exc);
            }
        }

        private void FileReferencesGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.AddedItems.Count > 0 || e.RemovedItems.Count > 0)
                {
                    // Cast expects every grid item to be a FileReference; any other item throws
                    // and is reported through the message box.
                    foreach (FileReference fileReference in e.RemovedItems.Cast<FileReference>())
                    {
                        fileReference.IsSelected = false;
                    }

                    foreach (FileReference fileReference in e.AddedItems.Cast<FileReference>())
                    {
                        fileReference.IsSelected = true;
                    }
                }

                // The view model is told only after all flags are updated, so it sees the new
                // selection.
                FileReferencesViewModel fileReferencesViewModel = this.DataContext as FileReferencesViewModel;
                fileReferencesViewModel.SelectedFileReferencesChanged();
            }
            catch (Exception exc)
            {
                MessageBoxService.ShowError(exc);
            }
        }
    }
}
