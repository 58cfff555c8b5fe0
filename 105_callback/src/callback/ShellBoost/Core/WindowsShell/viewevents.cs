using System;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.WindowsShell
{
	/// <summary>
	/// Provides data for events of <see cref="ViewEvents"/>.
	/// </summary>
	public sealed class ViewEventArgs : DispatchEventArgs {
		/// <summary>
		/// The cookie is only carried through; it is the value that pairs a WindowRegistered event
		/// with the later WindowRevoked for the same window.
		/// </summary>
		internal ViewEventArgs(int dispId, int cookie) : base(dispId) {
			this.Cookie = cookie;
		}

		/// <summary>
		/// Gets a cookie that was returned by ShellBoost while registering (<c>WindowRegistered</c> event) or that was passed to
		/// ShellBoost while revoking (<c>WindowRevoked</c> event) the window.
		/// </summary>
		/// <seealso cref="ViewEvents.WindowRegistered"/>
		/// <seealso cref="ViewEvents.WindowRevoked"/>
		public int Cookie { get; }

		///<inheritdoc/>
		public override string ToString() {
			return base.DispId + " " + Cookie.ToString();
		}
	}

	/// <summary>
	/// Allows to monitor window registration or revoking and provides additional information about windows.
	/// </summary>
	public class ViewEvents : DispatchEvents {
		/// <summary>
		/// Interface ID of the shell windows event sink; the base class connects to this source
		/// interface on the ShellWindows object.
		/// </summary>
		private static Guid DIID_DShellWindowsEvents = new Guid("fe4106e0-399a-11d0-a48c-00a0c90a8f39");
		private const int DISPID_WINDOWREGISTERED = 0xC8;
		private const int DISPID_WINDOWREVOKED = 0xC9;

		/// <summary>
		/// Indicates when a window has been registered or revoked.
		/// </summary>
		public event EventHandler<ViewEventArgs> WindowRegistered, WindowRevoked;

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewEvents"/> class.
		/// </summary>
		public ViewEvents() : base(DIID_DShellWindowsEvents, new Utilities.ShellUtilities.ShellWindows()) { }

		///<inheritdoc/>
		protected override void OnEvent(object sender, DispatchEventArgs e) {
			// Base handling runs first, so any base-level processing happens before WindowRevoked
			// or WindowRegistered subscribers see the event.
			base.OnEvent(sender, e);

			switch (e.DispId) {
				case DISPID_WINDOWREVOKED:
					// Both events carry the window cookie as their first argument, so a cast
					// failure here means the dispatch arguments did not match that shape.
					WindowRevoked?.Invoke(this, new ViewEventArgs(e.DispId, (int)e.Arguments[0]));
					break;

				case DISPID_WINDOWREGISTERED:
					WindowRegistered?.Invoke(this, new ViewEventArgs(e.DispId, (int)e.Arguments[0]));
					break;
			}
		}
	}
}
