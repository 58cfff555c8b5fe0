/*
 * Carries the user's name, email, id, first name and last name as plain fields.
 */
namespace Autodesk.AdWebservices
{
	public class ManagedUserInfo
	{
		public ManagedUserInfo()
		{
		}

		public string Name;

		public string Email;

        public string Id;

        public string FirstName;

        public string LastName;
	}
}
