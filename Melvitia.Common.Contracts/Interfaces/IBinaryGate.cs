namespace Melvitia.Common.Contracts.Interfaces;

public interface IBinaryGate
{
    bool TryAcquire();

    void Release();
}
