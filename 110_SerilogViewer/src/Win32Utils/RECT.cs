using System;
using System.Runtime.InteropServices;

namespace SerilogViewer.Win32Utils
{
	/// <summary>
	/// The user32 rectangle structure, part of <see cref="WINDOWPLACEMENT"/>.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;
	}
}
