namespace JALVIREX.Testing.TestPlugins.FileProperties.Views
{
    /// <summary>
    /// The properties grid of the loaded file, with the save commands.
    /// </summary>
    public partial class FilePropertiesView : JALVIREX.PresentationFramework.ViewBase
    {
        public FilePropertiesView()
        {
            InitializeComponent();
        }
    }
}
