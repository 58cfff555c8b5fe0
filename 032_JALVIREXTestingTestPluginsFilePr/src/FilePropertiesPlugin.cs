using System.Threading.Tasks;
using System.Windows.Controls;
using JALVIREX.Client.SDK;
using JALVIREX.Testing.TestPlugins.Core;
using JALVIREX.Testing.TestPlugins.Core.Currency;
using JALVIREX.Testing.TestPlugins.FileProperties.ViewModels;
using JALVIREX.Testing.TestPlugins.FileProperties.Views;

namespace JALVIREX.Testing.TestPlugins.FileProperties
{
    /// <summary>
    /// Hosts the properties view and its view model; the view is created once and reused across
    /// files.
    /// </summary>
    public class FilePropertiesPlugin : IFileOperationProviderTestPlugin
    {
        private readonly FilePropertiesView m_FilePropertiesView;
        private readonly FilePropertiesViewModel m_FilePropertiesViewModel;

        public FilePropertiesPlugin(IPluginHost host, IJalvirexApi jalvirexApi)
        {
            m_FilePropertiesViewModel = new FilePropertiesViewModel(host, jalvirexApi);
            m_FilePropertiesView = new FilePropertiesView();
            m_FilePropertiesView.SetDataContext(m_FilePropertiesViewModel);
        }

        public string CurrentSetFileName { get; private set; }

        public bool UseWcfService { get; set; }

        public UserControl Control => m_FilePropertiesView;

        public bool SupportCancel => false;

        public async Task<SetFileResult> SetFileAsync(string fileName)
        {
            CurrentSetFileName = fileName;
            return await m_FilePropertiesViewModel.SetFileAsync(fileName);
        }

        public void Unload()
        {
            CurrentSetFileName = string.Empty;
            m_FilePropertiesViewModel.ClearView();
        }

        public void CancelOperation()
        {
            throw new System.InvalidOperationException("Cancellation operation not supported by plug-in");
        }

        public void UpdateJalvirexApi(IJalvirexApi jalvirexApi)
        {
            m_FilePropertiesViewModel.UpdateJalvirexApi(jalvirexApi);
        }
    }
}
