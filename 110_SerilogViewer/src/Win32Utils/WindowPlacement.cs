/*
 * Saves a window's Win32 placement as an XML string and restores it from one. GetPlacement reads
 * the placement through user32 GetWindowPlacement and writes it with the shared XmlSerializer.
 * SetPlacement parses the XML back, resets the structure's size and flags, and passes it to
 * SetWindowPlacement.
 */
using System;

using System.Runtime.InteropServices;

using System.Text;

using System.Xml;

using System.Xml.Serialization;


namespace SerilogViewer.Win32Utils
{
	/// <summary>
	/// Save windows placement as XML.
	/// Restore window placement from XML.
	/// </summary>
	public static class WindowPlacement
	{
		#region Private Fields
		/// <summary>
		/// Shared by both methods to convert between the XML string and bytes.
		/// </summary>
		private static Encoding encoding = new UTF8Encoding();

		/// <summary>
		/// Built once and reused for every save and restore.
		/// </summary>
		private static XmlSerializer serializer =
			 new XmlSerializer(typeof(WINDOWPLACEMENT));

		private const int SW_SHOWNORMAL = 1;
		private const int SW_SHOWMINIMIZED = 2;
		#endregion //Private Fields

		#region Public Methods
		/// <summary>
		/// Restore window placement
		/// </summary>
		/// <param name="windowHandle">Window handle</param>
		/// <param name="placementXml">Xml string</param>
		public static void SetPlacement(IntPtr windowHandle, string placementXml)
		{
			// Null or empty XML leaves the window as it is.
			if( string.IsNullOrEmpty(placementXml) ) return;

			var byteArray = encoding.GetBytes(placementXml);

			try
			{
				WINDOWPLACEMENT placement;
				using(var memoryStream = new System.IO.MemoryStream(byteArray))
				{
					placement = (WINDOWPLACEMENT)serializer.Deserialize(memoryStream);
				}

				// Length must hold the structure's byte size for the Win32 call, so it is set here
				// rather than taken from the XML.
				placement.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
				placement.flags = 0;
				// A window saved minimized reopens in normal state instead; any other show state
				// passes through unchanged.
				placement.showCmd = (placement.showCmd == SW_SHOWMINIMIZED ? SW_SHOWNORMAL : placement.showCmd);
				SetWindowPlacement(windowHandle, ref placement);
			}
			catch(InvalidOperationException)
			{
				// Parsing placement XML failed. Fail silently.
			}
		}

		/// <summary>
		/// Save window placement
		/// </summary>
		/// <param name="windowHandle">Window handle</param>
		/// <returns>Xml string</returns>
		public static string GetPlacement(IntPtr windowHandle)
		{
			WINDOWPLACEMENT placement;
			GetWindowPlacement(windowHandle, out placement);

			using(System.IO.MemoryStream stream = new System.IO.MemoryStream())
			{
				using(XmlTextWriter xmlWriter = new XmlTextWriter(stream, Encoding.UTF8))
				{
					serializer.Serialize(xmlWriter, placement);
					byte[] resultArray = stream.ToArray();
					return encoding.GetString(resultArray);
				}
			}
		}
		#endregion //Public Methods

		#region WIN32 API Wrapper
		[DllImport("user32.dll")]
		private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

		[DllImport("user32.dll")]
		private static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);
		#endregion //WIN32 API Wrapper
	}
}
