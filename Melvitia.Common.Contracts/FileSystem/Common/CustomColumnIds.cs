namespace Melvitia.Common.Contracts.FileSystem.Common;

public enum CustomColumnIds
{
    LockStateIcon,
    ISONamingIcon,
}
