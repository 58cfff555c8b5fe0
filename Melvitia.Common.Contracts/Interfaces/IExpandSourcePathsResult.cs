namespace Melvitia.Common.Contracts.Interfaces;

public interface IExpandSourcePathsResult
{
    bool ContainsReferenceSupportedFiles { get; }
}
