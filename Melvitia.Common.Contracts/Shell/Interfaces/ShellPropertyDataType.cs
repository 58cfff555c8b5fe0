namespace Melvitia.Common.Contracts.Shell.Interfaces;

public enum ShellPropertyDataType
{
    Binary,
    String,
    Single,
    Boolean,
    DateTime,
    Image = Binary,
    DateAndTime = DateTime,
    Integer = Single,
}
