/*
 * Code-behind for the file selection control; its constructor only loads the XAML-defined layout.
 */
using System.Windows;
using DevExpress.Xpf.Grid;

namespace Melvitia.Applications.Tray.Dialogs.UploadWizard
{
    /// <summary>
    /// Interaction logic for SelectFilesControl.xaml
    /// </summary>
    public partial class SelectFilesControl
    {
        public SelectFilesControl()
        {
            InitializeComponent();
        }
    }
}
