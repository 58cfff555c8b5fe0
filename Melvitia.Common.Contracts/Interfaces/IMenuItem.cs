namespace Melvitia.Common.Contracts.Interfaces;

public interface IMenuItem
{
    string DisplayName { get; }

    string CommandId { get; }

    bool Enabled { get; }
}
