using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Contracts.Storage;

public interface IViewDownloadSettings
{
    bool ViewDownloadEnabled { get; }
}
