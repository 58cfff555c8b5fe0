namespace Melvitia.Common.Utilities.FileCollector;

/// <summary>Collects what is known of the data that has not been synchronized yet.</summary>
public interface IUnSyncDataCollector : IFileCollector
{
}
