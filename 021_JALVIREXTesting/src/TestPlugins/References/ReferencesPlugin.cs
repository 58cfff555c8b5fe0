/*
 * Hosts the file references test plugin. The constructor builds a view model from the host and
 * API, then binds it as data context of a new view, which Control exposes. SetFileAsync records
 * the file name and hands loading to the view model, and Unload clears both the name and the view.
 * Cancellation is not offered, and API updates pass straight to the view model.
 */
using JALVIREX.Testing.TestPlugins.Core;
using JALVIREX.Testing.TestPlugins.Core.Currency;
using JALVIREX.Testing.TestPlugins.References.ViewModels;
using JALVIREX.Testing.TestPlugins.References.Views;
using System.Windows.Controls;
using JALVIREX.Client.SDK;
using System.Threading.Tasks;

namespace JALVIREX.Testing.TestPlugins.References
{
    public class ReferencesPlugin : IFileOperationProviderTestPlugin
    {
        public string CurrentSetFileName { get; private set; }
        public bool UseWcfService { get; set; }
        private FileReferencesView m_FileReferencesView;
        private FileReferencesViewModel m_FileReferencesViewModel;

        public UserControl Control => m_FileReferencesView;

        public ReferencesPlugin(IPluginHost host, IJalvirexApi jalvirexApi)
        {
            m_FileReferencesViewModel = new FileReferencesViewModel(host, jalvirexApi);

            m_FileReferencesView = new FileReferencesView();

            // The view's bindings resolve against this view model, and its code-behind casts
            // DataContext back to FileReferencesViewModel to call it.
            m_FileReferencesView.DataContext = m_FileReferencesViewModel;
        }

        public async Task<SetFileResult> SetFileAsync(string fileName)
        {
            // The name is set before the await, so it holds the requested file even while loading
            // runs or if it fails.
            CurrentSetFileName = fileName;
            return await m_FileReferencesViewModel.SetFileAsync(fileName);
        }

        public void Unload()
        {
            CurrentSetFileName = string.Empty;
            m_FileReferencesViewModel.ClearView();
        }

        #region Cancellation

        public bool SupportCancel
        {
            get
            {
                return false;
            }
        }

        public void CancelOperation()
        {
            // SupportCancel is false, so every call here throws.
            throw new System.InvalidOperationException("Cancellation operation not supported by plug-in");
        }
        #endregion

        public void UpdateJalvirexApi(IJalvirexApi jalvirexApi)
        {
           m_FileReferencesViewModel.UpdateJalvirexApi(jalvirexApi);
        }
    }
}
