using System.Windows.Controls;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// Interaction logic for SelectPage.xaml
    /// </summary>
    public partial class SelectPage
    {
        /// <summary>
        /// Construction only; the page has no code of its own.
        /// </summary>
        public SelectPage()
        {
            InitializeComponent();
        }
    }
}
