namespace Melvitia.Common.Utilities.FileCollector;

/// <summary>Collects every diagnostic file of the product.</summary>
public interface IAllProductLogsCollector : IFileCollector
{
}
