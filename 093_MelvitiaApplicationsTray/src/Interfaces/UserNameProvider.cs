using System;

namespace Melvitia.Applications.Tray.Interfaces
{
    /// <summary>
    /// This class provides the official implementation of a user name provider, which
    /// returns details about the current Windows user.
    /// </summary>
    internal sealed class UserNameProvider : IUserName
    {
        /// <summary>
        /// Gets the Windows user name domain.
        /// </summary>
        public string UserDomainName => Environment.UserDomainName;

        /// <summary>
        /// Gets the Windows user name.
        /// </summary>
        public string UserName => Environment.UserName;
    }
}
