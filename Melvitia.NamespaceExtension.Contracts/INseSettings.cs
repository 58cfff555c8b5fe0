namespace Melvitia.NamespaceExtension.Contracts
{
    /// <summary>The user's namespace extension settings, changeable.</summary>
    public interface INseSettings : IReadOnlyNseSettings
    {
        new bool ShowFullProperties { get; set; }
    }
}
