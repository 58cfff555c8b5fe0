using System.Runtime.CompilerServices;

namespace Melvitia.Server.Core.Interfaces
{
    /// <summary>
    /// Interface for showing notifications in the taskbar notification area.
    /// </summary>
    public interface ITrayNotifier
    {
        /// <summary>
        /// Shows a tool balloon on the taskbar notification area.
        /// </summary>
        /// <param name="messageToShow">Message to show.</param>
        /// <param name="type">Indicates the type of error (errors have specific handling).</param>
        /// <param name="balloonTimeout">The amount of time the balloon should be shown in milliseconds. Defaults to infinity.</param>
        void ShowBalloon(string messageToShow, Melvitia.Server.Core.Messaging.TrayNotifier.PostType type, int balloonTimeout = int.MaxValue);

        /// <summary>
        /// Shows a tool balloon on the taskbar notification area with a custom title.
        /// </summary>
        /// <param name="messageToShow">Message to show.</param>
        /// <param name="type">Indicates the type of error (errors have specific handling).</param>
        /// <param name="bubbleTitle">The title to show on the balloon.</param>
        void ShowBalloon(string messageToShow, Melvitia.Server.Core.Messaging.TrayNotifier.PostType type, string bubbleTitle);
    }
}
