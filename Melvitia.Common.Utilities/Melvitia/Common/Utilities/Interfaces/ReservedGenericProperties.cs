namespace Melvitia.Common.Utilities.Interfaces;

public enum ReservedGenericProperties
{
    ReservedGenericProperty1,
    ReservedGenericProperty2,
    ReservedGenericProperty3,
    ReservedGenericProperty4,
    ReservedGenericProperty5
}
