namespace JALVIREX.Testing.FrameworkCache.Views
{
    /// <summary>
    /// The framework cache explorer dialog.
    /// </summary>
    public partial class CacheExplorerMainView : JALVIREX.PresentationFramework.ViewBase
    {
        public CacheExplorerMainView()
        {
            InitializeComponent();
        }
    }
}
