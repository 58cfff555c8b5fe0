/*
 * Code-behind for the dialog that edits a single file reference; the constructor only loads its
 * XAML content.
 */
using JALVIREX.PresentationFramework;
using System.Windows.Controls;

namespace JALVIREX.Testing.TestPlugins.References.Views
{
    /// <summary>
    /// Interaction logic for EditFileReferenceView.xaml
    /// </summary>
    public partial class EditFileReferenceView : JALVIREX.PresentationFramework.ViewBase
    {
        public EditFileReferenceView()
        {
            InitializeComponent();
        }
    }
}
