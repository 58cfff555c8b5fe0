using System.Threading.Tasks;
using System.Windows.Controls;
using JALVIREX.Client.SDK;
using JALVIREX.Testing.TestPlugins.Core.Currency;

namespace JALVIREX.Testing.TestPlugins.Core
{
    /// <summary>
    /// A file operation the harness runs on a file, with the view that shows its results.
    /// </summary>
    public interface IFileOperationProviderTestPlugin
    {
        string CurrentSetFileName { get; }

        bool UseWcfService { get; set; }

        UserControl Control { get; }

        bool SupportCancel { get; }

        Task<SetFileResult> SetFileAsync(string fileName);

        void Unload();

        void CancelOperation();

        void UpdateJalvirexApi(IJalvirexApi jalvirexApi);
    }
}
