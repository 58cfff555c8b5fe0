using System;
using System.Security.Principal;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Windows;

/// <summary>
/// Tells the product's sync roots of the current user apart from others. Their ids read
/// "DesktopConnector!&lt;drive id&gt;!&lt;user SID&gt;!User".
/// </summary>
public sealed class MelvitiaSyncRoot : IMelvitiaSyncRoot
{
    public const string IdPrefix = "DesktopConnector!";

    public MelvitiaSyncRoot()
        : this(CurrentUserSid())
    {
    }

    public MelvitiaSyncRoot(string userSid)
    {
        Id = IdPrefix;
        IdPostfix = "!" + userSid + "!User";
    }

    /// <summary>The part that every one of the product's sync root ids starts with.</summary>
    public string Id { get; }

    private string IdPostfix { get; }

    public bool IsOurSyncRootForCurrentUser(string syncRootId)
        => syncRootId != null
           && syncRootId.StartsWith(IdPrefix, StringComparison.OrdinalIgnoreCase)
           && syncRootId.EndsWith(IdPostfix, StringComparison.OrdinalIgnoreCase);

    /// <summary>The current user's SID; where the system gives none (Mono), the user name.</summary>
    public static string CurrentUserSid()
    {
        try
        {
            return WindowsIdentity.GetCurrent().User?.Value ?? Environment.UserName;
        }
        catch (Exception ex) when (ex is PlatformNotSupportedException || ex is System.Security.SecurityException || ex is NotImplementedException)
        {
            return Environment.UserName;
        }
    }
}
