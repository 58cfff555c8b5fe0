/*
 * Native-layout integer point with 4-byte packing; ToString gives "x, y", for example "10, 20".
 */
using System;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.WindowsShell
{
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct POINT
	{
		public Int32 x;
		public Int32 y;
		public override String ToString() =>
			x.ToString() + ", " + y.ToString();
	}
}
