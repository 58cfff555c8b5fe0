namespace Melvitia.Common.Contracts.FileSystem.Common;

/// <summary>An attribute of an item (its lock or its compliance) that is shown and compared as one value.</summary>
public interface IItemAttribute
{
}
