/*
 * Plain pair of start and end byte offsets describing a range.
 */
namespace Autodesk.Data.Model
{
	public class ByteRange
	{
		public long StartPosition;
		public long EndPosition;
		public ByteRange() { }
    }
}
