using System.Windows;
using JALVIREX.PresentationFramework;
using JALVIREX.Testing.TestHarness.ViewModels;
using JALVIREX.Testing.TestHarness.Views;

namespace JALVIREX.Testing.TestHarness
{
    /// <summary>
    /// The harness's start: its main view in a window, with the main view model, which starts
    /// the host in the configured mode.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var view = new MainView();
            var window = new Window { Title = "Test Harness", Width = 1100, Height = 700, Content = view };
            view.SetParentWindow(window);
            WindowsManager.Instance.Initialize(window);
            var viewModel = new MainViewModel();
            view.SetDataContext(viewModel);
            window.Closed += (s, a) => viewModel.Dispose();
            window.Show();
        }
    }
}
