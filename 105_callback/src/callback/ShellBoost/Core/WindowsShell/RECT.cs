/*
 * Native-layout rectangle given by its edges. Width and Height are differences, so left 10 and
 * right 50 give Width 40, and inverted edges give negative sizes.
 */
using System;
using System.Runtime.InteropServices;

namespace callback.ShellBoost.Core.WindowsShell
{
	[StructLayout(LayoutKind.Sequential, Pack = 4)]
	public struct RECT
	{
		public Int32 left;
		public Int32 top;
		public Int32 right;
		public Int32 bottom;
		public Int32 Width { get => this.right - this.left; }
		public Int32 Height { get => this.bottom - this.top; }
		public override String ToString() =>
			this.left.ToString() + ", " + this.top.ToString() + ", " + this.right.ToString() + ", " + this.bottom.ToString();
	}
}
