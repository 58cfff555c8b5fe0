namespace Melvitia.Common.Contracts.Interfaces;

public interface ISystemStatusSender
{
    void SetSystemStatusMessage(string driveType, string message);
}
