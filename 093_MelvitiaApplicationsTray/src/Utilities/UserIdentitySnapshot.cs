using Autodesk.Extensions;
using Melvitia.Core;

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// The last signed-in user as the settings held it when this was first asked for (a drive's
    /// start), before the sign-in of this session records the current user there.
    /// </summary>
    internal sealed class UserIdentitySnapshot : IUserIdentitySnapshot
    {
        public UserIdentitySnapshot(IReadOnlyUserSettings userSettings)
        {
            Check.IsNotNull(userSettings, nameof(userSettings));

            LastKnownUserId = userSettings.LastKnownUserId;
        }

        public string? LastKnownUserId { get; }
    }
}
