/*
 * Holds a user's email, names and ID, which can only be set through the constructors. The internal
 * constructor copies from a managed web-service user object and, through null-conditional access,
 * yields all-null fields instead of throwing when that object is null.
 */
namespace Autodesk.DesktopConnector.DataSources.API.CoreServices.SingleSignOn
{
    public class UserInfo
    {
        public string Email { get; private set; }
        public string FirstName { get; private set; }
        public string LastName { get; private set; }
        public string Id { get; private set; }
        public UserInfo()
        {
        }

        public UserInfo(string email, string firstName, string lastName, string id)
        {
            this.Email = email;
            this.FirstName = firstName;
            this.LastName = lastName;
            this.Id = id;
        }

        internal UserInfo(Autodesk.AdWebservices.ManagedUserInfo userInfo)
            : this(userInfo?.Email, userInfo?.FirstName, userInfo?.LastName, userInfo?.Id)
        {
        }
    }
}
