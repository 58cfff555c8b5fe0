namespace Melvitia.Common.Utilities.Reset.Utils;

public interface IConfigResetter
{
    ConfigResetterResult RunConfigReset();
}
