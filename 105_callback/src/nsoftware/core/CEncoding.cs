/*
 * Adapts a System.Text.Encoding so that its preamble can be switched off. Every conversion and
 * size method forwards unchanged to the wrapped encoding, and only GetPreamble depends on the flag
 * fixed at construction.
 */
using System.Text;

namespace nsoftware.core {
	/// <summary>  Wraps an Encoding instance, optionally suppressing its preamble.
	/// </summary>
	/// <seealso cref="Encoding">
	/// </seealso>
	internal class CEncoding:Encoding
	{
		private System.Text.Encoding encoding = null;
		
		/// <summary>
		/// When false, GetPreamble returns Constant.BYTE0 instead of the wrapped encoding's
		/// preamble. The internal one-argument constructor leaves it false.
		/// </summary>
		private bool providePreamble = false;
		
		public CEncoding(System.Text.Encoding encoding, bool providePreamble)
		{
			this.encoding = encoding;
			this.providePreamble = providePreamble;
		}
		
		internal CEncoding(System.Text.Encoding encoding):this(encoding, false)
		{
		}
		
		
		public override byte[] GetPreamble()
		{
			if (providePreamble)
			{
				return encoding.GetPreamble();
			}
			else
				return Constant.BYTE0;
		}
		
		
		/// <summary>
		/// The flag changes only GetPreamble; the counts and conversions below come from the
		/// wrapped encoding alone.
		/// </summary>
		public override int GetByteCount(char[] chars, int index, int count)
		{
			return encoding.GetByteCount(chars, index, count);
		}
		
		
		public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
		{
			return encoding.GetBytes(chars, charIndex, charCount, bytes, byteIndex);
		}
		
		
		public override int GetCharCount(byte[] bytes, int index, int count)
		{
			return encoding.GetCharCount(bytes, index, count);
		}
		
		
		public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
		{
			return encoding.GetChars(bytes, byteIndex, byteCount, chars, charIndex);
		}
		
		
		public override int GetMaxByteCount(int charCount)
		{
			return encoding.GetMaxByteCount(charCount);
		}
		
		
		public override int GetMaxCharCount(int byteCount)
		{
			return encoding.GetMaxCharCount(byteCount);
		}
	}
}
