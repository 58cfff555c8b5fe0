namespace Melvitia.Common.Contracts.Interfaces;

public interface IFolderMonitorController
{
    bool Enabled { get; set; }
}
