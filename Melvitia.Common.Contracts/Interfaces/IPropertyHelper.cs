namespace Melvitia.Common.Contracts.Interfaces;

public interface IPropertyHelper
{
    string GetPropertyDisplayNameFromSystemName(string propertyDefinitionId);
}
