using System;
using System.Runtime.InteropServices;

namespace SerilogViewer.Win32Utils
{
	/// <summary>
	/// The user32 point structure, part of <see cref="WINDOWPLACEMENT"/>.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int X;
		public int Y;
	}
}
