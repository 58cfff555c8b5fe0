namespace JALVIREX.Testing.TestPlugins.FileProperties.Views
{
    /// <summary>
    /// Dialog for creating a custom property.
    /// </summary>
    public partial class CreateCustomPropertyView : JALVIREX.PresentationFramework.ViewBase
    {
        public CreateCustomPropertyView()
        {
            InitializeComponent();
        }
    }
}
