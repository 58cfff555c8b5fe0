using System.Windows;
using JALVIREX.PresentationFramework.Services;
using JALVIREX.Testing.TestHarness.ViewModels;

namespace JALVIREX.Testing.TestHarness.Views
{
    /// <summary>
    /// The harness's main view: a file dropped on it or browsed for is run through the selected
    /// file operation.
    /// </summary>
    public partial class MainView : JALVIREX.PresentationFramework.ViewBase
    {
        public MainView()
        {
            InitializeComponent();
        }

        private MainViewModel ViewModel => (MainViewModel)DataContext;

        private async void View_Drop(object sender, DragEventArgs e)
        {
            var files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files != null && files.Length > 0)
            {
                await ViewModel.SetOperationFile(files[0]);
            }
        }

        private async void Browse_Click(object sender, RoutedEventArgs e)
        {
            var result = FileDialogService.OpenFileDialog("All files (*.*)|*.*");
            if (result.IsSelected)
            {
                await ViewModel.SetOperationFile(result.SelectedFile);
            }
        }
    }
}
