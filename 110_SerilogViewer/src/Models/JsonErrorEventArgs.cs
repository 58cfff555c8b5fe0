/*
 * Event data pairing a JSON string with an exception, both optional.
 */
using System;

namespace SerilogViewer.Models
{
	public class JsonErrorEventArgs : EventArgs
	{
		public string? JsonString { get; set; }
		public Exception? Error { get; set; }
	}
}
