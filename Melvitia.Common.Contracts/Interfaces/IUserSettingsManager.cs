namespace Melvitia.Common.Contracts.Interfaces;

public interface IUserSettingsManager
{
    void AddOrUpdate<T>(string userSettingName, T value);
}
