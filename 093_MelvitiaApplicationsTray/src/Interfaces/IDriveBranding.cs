using System.Drawing;

namespace Melvitia.Applications.Tray.Interfaces
{
    internal interface IDriveBranding
    {
        /// <summary>
        /// Null should fall back to a default bitmap or just not using an overlay
        /// Picture will be streched to fit rectangle of 16x16px
        /// </summary>
        Bitmap SmallBadgeBitmap { get; }
        /// <summary>
        /// Null should fall back to "HSDS" basically removing any drive specific info
        /// Yes this looks odd to reuse in the user context switch screen, but in Tray, the idea of "all files" or "home"
        /// doesn't work well: so now when you are subscribed users can disconnect at that screen to return to Home, and
        /// they'll see the product color and badge correctly, so we don't need a lot of other changes in the first itteration.
        /// </summary>
        string DisplayName { get; }
    }

    /// <summary>
    /// To support users that already had this defined and implemented this interface we made the new members optional.
    /// </summary>
    internal interface IDriveBranding2 : IDriveBranding
    {
        /// <summary>
        /// Icons for the project subscribe and unsubscribe actions.
        /// </summary>
        Bitmap SubscribeToProjectBitmap { get; }
        Bitmap UnsubscribeFromProjectBitmap { get; }
    }
}
