/*
 * Exposes the static TrayNotifier balloon calls through the ITrayNotifier interface, passing each
 * overload's arguments through unchanged so callers can depend on an instance.
 */
using Melvitia.Server.Core.Interfaces;

namespace Melvitia.Server.Core.Messaging
{
	public class TrayNotifierStaticWrapper : ITrayNotifier
	{
		public void ShowBalloon(string messageToShow, TrayNotifier.PostType type, int balloonTimeout = 2147483647)
		{
			TrayNotifier.ShowBalloon(messageToShow, type, balloonTimeout);
		}

		public void ShowBalloon(string messageToShow, TrayNotifier.PostType type, string bubbleTitle)
		{
			TrayNotifier.ShowBalloon(messageToShow, type, bubbleTitle);
		}
	}
}
