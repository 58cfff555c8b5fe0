/*
 * Native-layout sort specification that combines the property key to sort by with a direction;
 * ToString joins both with a space.
 */
using System;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace callback.ShellBoost.Core.WindowsShell
{
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SORTCOLUMN
	{
		public PropertyKey propkey;
		public SORTDIRECTION direction;
		public override String ToString() =>
			this.propkey.ToString() + " " + this.direction.ToString();
	}
}
