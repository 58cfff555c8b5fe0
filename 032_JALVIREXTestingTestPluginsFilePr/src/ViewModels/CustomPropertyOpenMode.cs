namespace JALVIREX.Testing.TestPlugins.FileProperties.ViewModels
{
    /// <summary>How the custom property dialog opens: empty, for a new property.</summary>
    public enum CustomPropertyOpenMode
    {
        Default
    }
}
