namespace JALVIREX.Testing.TestHarness.Views
{
    /// <summary>
    /// Dialog for adding or editing one provider property.
    /// </summary>
    public partial class AddEditPropertyView : JALVIREX.PresentationFramework.ViewBase
    {
        public AddEditPropertyView()
        {
            InitializeComponent();
        }
    }
}
