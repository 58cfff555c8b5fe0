namespace JALVIREX.Testing.TestHarness.Views
{
    /// <summary>
    /// The provider input properties to edit and the result properties of the last operation.
    /// </summary>
    public partial class FileOperationPropertiesView : JALVIREX.PresentationFramework.ViewBase
    {
        public FileOperationPropertiesView()
        {
            InitializeComponent();
        }
    }
}
