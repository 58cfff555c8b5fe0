namespace Melvitia.Common.Utilities.Reset.Utils;

public interface IDatabaseResetter
{
    DatabaseResetterResult RunDatabaseResetPreflightCheck();

    DatabaseResetterResult RunDatabaseReset();
}
