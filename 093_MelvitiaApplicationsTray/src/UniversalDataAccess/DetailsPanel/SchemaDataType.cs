/*
 * Details panel field types; no member has the value 1, since String is 0 and Icon is 2.
 */
namespace Melvitia.Applications.Tray.UniversalDataAccess.DetailsPanel
{
    internal enum SchemaDataType
    {
        String,
        Icon = 2,
        Date = 3,
        UserInfo = 4,
        Path = 5,
        FileType = 6,
        StringList = 7,
        Image = 8
    }
}
