using System;
using System.Runtime.InteropServices;

namespace SerilogViewer.Win32Utils
{
	/// <summary>
	/// The user32 window placement structure, laid out for Get/SetWindowPlacement and stored as XML.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential)]
	public struct WINDOWPLACEMENT
	{
		public int length;
		public int flags;
		public int showCmd;
		public POINT minPosition;
		public POINT maxPosition;
		public RECT normalPosition;
	}
}
