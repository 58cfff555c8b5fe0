namespace JALVIREX.Providers.Contracts
{
    /// <summary>The reference provider that reads references through the external xref dumper.</summary>
    public interface IXrefDumperFileReferenceProvider : IFileReferenceProvider
    {
    }
}
