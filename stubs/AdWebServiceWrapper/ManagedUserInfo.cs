// Stand-in for AdWebServiceWrapper.ManagedUserInfo (the sign-in web service wrapper can't be had): the
// signed-in user.
namespace AdWebServiceWrapper
{
    public sealed class ManagedUserInfo
    {
        public ManagedUserInfo(string id, string firstName, string lastName, string email, string name)
        {
            Id = id;
            FirstName = firstName;
            LastName = lastName;
            Email = email;
            Name = name;
        }

        public string Id { get; }

        public string FirstName { get; }

        public string LastName { get; }

        public string Email { get; }

        public string Name { get; }
    }
}
