using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IAlternateDataStreamsOperations
{
    bool WriteToAdsStream(FilePath path, string text);

    string? ReadFromAdsStream(FilePath path);
}
