namespace Melvitia.Common.Contracts.Shell.Interfaces;

public interface IShellPropertyValue
{
    string PropertyDefinitionId { get; }

    object Value { get; }

    object DisplayValue { get; }
}
