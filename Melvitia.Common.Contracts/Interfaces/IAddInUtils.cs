namespace Melvitia.Common.Contracts.Interfaces;

public interface IAddInUtils
{
    IAddInProcess CreateAddInProcess();

    void WaitForValidProcessIdAndRetryStart(IAddInProcess proc);
}
