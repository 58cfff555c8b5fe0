/*
 * Two drive kinds, user and fixed, with implicit values zero and one.
 */
namespace Melvitia.Server.Core.DataSourceHost
{
    internal enum DriveType
    {
        User,
        Fixed
    }
}
