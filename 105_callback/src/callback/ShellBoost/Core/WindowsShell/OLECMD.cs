/*
 * Native-layout pair of a command id and its OLECMDF flags; ToString prints them space-separated.
 */
using System;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.WindowsShell
{
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct OLECMD
	{
		public Int32 cmdID;
		public OLECMDF cmdf;
		public override String ToString() =>
			cmdID.ToString() + " " + cmdf.ToString();
	}
}
