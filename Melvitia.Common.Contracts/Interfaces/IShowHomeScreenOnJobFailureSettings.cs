namespace Melvitia.Common.Contracts.Interfaces;

public interface IShowHomeScreenOnJobFailureSettings : IReadOnlyShowHomeScreenOnJobFailureSettings
{
    new bool Enabled { get; set; }
}
