/*
 * Native-layout width and height pair in cx and cy; ToString prints "cx, cy".
 */
using System;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.WindowsShell
{
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct SIZE
	{
		public Int32 cx;
		public Int32 cy;
		public override String ToString() =>
			cx.ToString() + ", " + cy.ToString();
	}
}
