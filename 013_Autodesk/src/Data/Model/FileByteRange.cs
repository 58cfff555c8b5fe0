namespace Autodesk.Data.Model
{
	// Represents the byte ranges within a consumer file that should be uploaded to the OSS SDK. Useful when the consumer only wants to upload a section of a file
	public class FileByteRange : ByteRange
	{
		/// <summary>
		/// Used as an index into DownloadParameter's SignedURL and ObjectKey arrays.
		/// </summary>
		public long FileIndex;
		/// <summary>
		/// The length is the end position minus the start position, so the end is exclusive. For
		/// example, start 100 and end 1124 give 1024.
		/// </summary>
		public int Length
		{
			get { return (int)(EndPosition - StartPosition); }
		}
    }
}
