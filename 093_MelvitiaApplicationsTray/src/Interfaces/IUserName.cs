/*
 * Supplies a user's domain name and user name.
 */
namespace Melvitia.Applications.Tray.Interfaces
{
    public interface IUserName
    {
        string UserDomainName { get; }
        string UserName { get; }
    }
}
