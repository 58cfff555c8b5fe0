namespace Melvitia.Common.Contracts.Interfaces;

public interface ISystemStatusMessageChangedArgs
{
    string DriveType { get; }

    string Message { get; }
}
