namespace nsoftware.core {
	/// <summary>
	/// Converts header text between character sets and folds long header values into lines. The
	/// charset mode picks the default incoming and outgoing encodings, and the encodings available
	/// for each mode.
	/// </summary>
	internal class ConverterEx: Converter
	{
		private static nsoftware.core.j2cs.JavaVector ENCODINGS_US_ASCII;
		private int charsetMode;
		private string incomingEncoding;
		private string outgoingEncoding;
		
		static ConverterEx()
		{
			ENCODINGS_US_ASCII = new nsoftware.core.j2cs.JavaVector();
			ENCODINGS_US_ASCII.AddElement("");
			ENCODINGS_US_ASCII.AddElement("US-ASCII");
		}
		
		nsoftware.core.j2cs.JavaVector availableEncodings = new nsoftware.core.j2cs.JavaVector();
		public ConverterEx(bool resolveDefaultCharset):base()
		{
			if(resolveDefaultCharset)
			{
				// Code page 932 selects mode 1, the ISO-2022-JP defaults. Any other system code
				// page selects mode 0.
				if(Converter.GetDefaultEncoding().CodePage == 932)
				{
					SetCharsetMode(1);
				}
				else
				{
					SetCharsetMode(0);
				}
			}
		}
		public ConverterEx():this(true)
		{
		}
		internal void SetCharsetMode(int charsetMode)
		{
			// Values outside 0..1 fall back to mode 0, so the switch below always matches a case
			// and availableEncodings is never left empty.
			this.charsetMode = ((charsetMode >= 0) && (charsetMode < 2))?charsetMode:0;
			availableEncodings = new nsoftware.core.j2cs.JavaVector();
			switch(this.charsetMode)
			{
				case 1:
					outgoingEncoding = ENCODING_ISO2022JP;
					// Mode 1 sets the incoming encoding to an empty string, not null. This keeps
					// ProcessIncomingContentType able to pick up a charset; in mode 0 the incoming
					// encoding is null and that method returns at once.
					incomingEncoding = "";
					availableEncodings.AddElement("");
					availableEncodings.AddElement("US-ASCII");
					availableEncodings.AddElement(ENCODING_ISO2022JP);
					break;
				case 0:
					outgoingEncoding = incomingEncoding = null;
					availableEncodings.AddElement("");
					availableEncodings.AddElement("US-ASCII");
					break;
			}
		}
		
		
		/// <summary> Returns the charset mode the converter is configured for.
		/// </summary>
		/// <returns> the charset mode.
		/// </returns>
		internal int GetCharsetMode()
		{
			return charsetMode;
		}
		
		
		/// <summary>Restart the converter: reset the incoming and outgoing encodings to the default.
		/// </summary>
		internal void Restart()
		{
			SetCharsetMode(charsetMode);
		}
		
		
		/// <summary>Returns the encoding incoming and outgoing messages are expected and generated, respectively,
		/// as a single string: encoding = incomingEncoding + '/' outgoingEncoding. When parsing the
		/// return value when the encodings are not equal, the slash is an illegal value.
		/// </summary>
		/// <returns> the string represenation of the converter encoding.
		/// </returns>
		internal string GetEncoding()
		{
			string encoding = (incomingEncoding == null) ? "" : incomingEncoding;
			// An outgoing encoding equal to the incoming one is written only once. For example
			// "ISO-8859-1"/"UTF-8" gives "ISO-8859-1/UTF-8", while "UTF-8"/"UTF-8" gives "UTF-8".
			if ((outgoingEncoding != null) && (outgoingEncoding.Length > 0) && !encoding.Equals(outgoingEncoding))
			{
				if (encoding.Length > 0)
					encoding += "/";
				encoding += outgoingEncoding;
			}
			return encoding;
		}
		
		
		/// <summary>Sets the incoming and outgoing encodings as a single string.
		/// </summary>
		/// <param name="encoding"> encoding = incomingEncoding + '/' outgoingEncoding. When parsing the
		/// return value when the encodings are not equal, the slash is an illegal value.
		/// </param>
		internal void SetEncoding(string encoding)
		{
			if (encoding == null)
			{
				encoding = "";
			}
			int index = encoding.IndexOf("/", System.StringComparison.Ordinal);
			incomingEncoding = (index == - 1)?encoding:Converter.GetSubstring(encoding, 0, index);
			// A value with no slash sets both encodings to the same string. With a slash, "a/b"
			// sets incoming "a" and outgoing "b".
			outgoingEncoding = (index == - 1)?encoding:Converter.GetSubstring(encoding, index + 1);
		}
		
		
		/// <summary>
		/// </summary>
		/// <returns> the converter incoming message's encoding.
		/// </returns>
		internal string GetIncomingEncoding()
		{
			return (incomingEncoding == null)?"":incomingEncoding;
		}
		
		
		/// <summary> Sets the incoming messages encoding (normally found in Content-Type headers).
		/// 
		/// </summary>
		/// <param name="incomingEncoding"> the incoming message's encoding.
		/// </param>
		internal void SetIncomingEncoding(string incomingEncoding)
		{
			this.incomingEncoding = incomingEncoding;
		}
		
		
		/// <summary> Sets the default outgoing messages encoding (needed only if contents have non-ascii chars).
		/// 
		/// </summary>
		/// <param name="outgoingEncoding"> the outgoing message's encoding.
		/// </param>
		internal void SetOutgoingEncoding(string outgoingEncoding)
		{
			this.outgoingEncoding = (outgoingEncoding == null)?"":outgoingEncoding;
		}
		
		
		/// <returns>     the converter's outgoing encoding.
		/// 
		/// </returns>
		internal string GetOutgoingEncoding()
		{
			return (outgoingEncoding == null)?"":outgoingEncoding;
		}
		
		
		private static string GetCharEncoding(char c)
		{
			// 65408 is 0xFF80, so any char above 0x7F counts as UTF-8 and plain ASCII counts as
			// "".
			return ((c & 65408) != 0)?ENCODING_UTF8:"";
		}
		
		/// <summary> Folds the specified header value without encoding hint.
		/// </summary>
		internal string FoldHeader(string headerValue, int maxLength)
		{
			return EncodeAndFoldHeader("", headerValue, maxLength, "");
		}
		
		/// <summary>Encodes and folds the specified header name's value.
		/// </summary>
		/// <param name="headerName">the name of the header to be encoded & folded.
		/// </param>
		/// <param name="headerValue"> the value of the header to be encoded & folded.
		/// </param>
		/// <param name="maxLength">  the maximum length a folded line can have.
		/// </param>
		/// <returns>         the folded & encoded header value.
		/// </returns>
		internal string EncodeAndFoldHeader(string headerName, string headerValue, int maxLength)
		{
			return EncodeAndFoldHeader(headerName, headerValue, maxLength, (outgoingEncoding == null)?"":outgoingEncoding);
		}
		
		
		/// <summary> Perform the header line folding operation.
		/// 
		/// </summary>
		/// <param name="result"> the byte buffer containing the new "fold-free" header value.
		/// </param>
		/// <param name="token">  the data to be appended to the "fold-free" header value.
		/// </param>
		/// <param name="lastHeaderLineLength">
		/// </param>
		static int FlushToken(CustomByteBuffer result, byte[] token, int lastHeaderLineLength, int maxLength)
		{
			result.Append(token);
			lastHeaderLineLength += token.Length;
			if (lastHeaderLineLength > maxLength)
			{
				// Takes the later of the last space and the last tab. If neither exists, i is -1.
				int i = System.Math.Max(result.LastIndexOf(Constant.SPACEB), result.LastIndexOf(Constant.TABB));
				if (i < 0)
					return lastHeaderLineLength;
				// Try to fold in the middle of text, not WSP or new-line.
				for (int j = i - 1; j > 0; j--)
				{
					byte c = result.GetByte(j);
					// If only whitespace lies between the break point and an earlier CR or LF, the
					// token is left unfolded so that no empty folded line is produced.
					if (c == 10 || c == 13)
						return lastHeaderLineLength;
					if (c != 9 && !(c == 32))
					{
						break;
					}
				}
				byte[] temp = result.GetBytes(i);
				result.Delete(i).Append(Constant.CRLFB).Append(temp);
				// After the break, the line length is only the moved tail, which starts with the
				// whitespace.
				lastHeaderLineLength = temp.Length;
			}
			return lastHeaderLineLength;
		}
		
		/// <summary>
		/// Writes one run of text that shares one encoding. ASCII runs go out split at whitespace.
		/// Other runs go out as base64 encoded words sized to fit the line.
		/// </summary>
		private static void FlushTokensOfSameEncoding(CustomByteBuffer result, string tokensOfSameEncoding, string encoding, string lastEncoding, int maxLength)
		{
			int idx = result.LastIndexOf(Constant.CRLFB) + 2;
			// With no CRLF yet, LastIndexOf gives -1 and +2 gives 1, so the line starts at the
			// buffer start.
			if (idx == 1)
				idx = 0;
			int lastHeaderLineLength = result.GetLength() - idx;
			
			if (encoding.Equals("") || encoding.Equals("US-ASCII"))
			{
				nsoftware.core.j2cs.ByteBuffer temp = new nsoftware.core.j2cs.ByteBuffer();
				for (int i = 0; i < tokensOfSameEncoding.Length; i++)
				{
					char c = tokensOfSameEncoding[i];
					if (c == ' ' || c == '\t' || c == '\r' || c == '\n')
					{
						lastHeaderLineLength = FlushToken(result, Get8BitBytes(temp.ToString()), lastHeaderLineLength, maxLength);
						// Each whitespace char starts the next token, so a fold always happens
						// before whitespace.
						temp = new nsoftware.core.j2cs.ByteBuffer(c.ToString() + "");
					}
					else
					{
						temp.Append(c);
					}
				}
				FlushToken(result, Get8BitBytes(temp.ToString()), lastHeaderLineLength, maxLength);
			}
			else
			{
				CustomByteBuffer encodedWords = new CustomByteBuffer();
				CNetCode codec = new CNetCode(null, new object());
				codec.SetFormat(1);
				codec.SetBase64AppendCRLF(false);
				int tokensOfSameEncodingIndex = 0;
				// A leading space or tab is kept outside the encoded word when the previous run
				// was plain text. After an encoded run, a space is put in front instead, so two
				// adjacent encoded words stay separated.
				if (lastEncoding.Equals(""))
				{
					char c = tokensOfSameEncoding[tokensOfSameEncodingIndex];
					if (c == ' ' || c == '\t')
					{
						tokensOfSameEncodingIndex++;
						lastHeaderLineLength = FlushToken(result, new byte[]{(byte) c}, lastHeaderLineLength, maxLength);
					}
				}
				else
				{
					encodedWords.Set(Constant.SPACEB);
				}
				byte[] encodedWordPrefix = Get8BitBytes("=?" + encoding + "?B?");
				byte[] encodedWordSuffix = Get8BitBytes("?=");
				int encodedWordPrefixSuffixLength = (encodedWordPrefix.Length + encodedWordSuffix.Length);
				// maxLength is turned into a budget of raw bytes per encoded word. Base64 emits 4
				// chars per 3 bytes, and 4 chars plus the prefix and suffix are reserved. For
				// example, 76 with the UTF-8 prefix "=?UTF-8?B?" (10) and suffix (2) gives
				// ((76-4-12)*3)/4 = 45.
				maxLength = ((maxLength - 4 - encodedWordPrefixSuffixLength) * 3) / 4;
				while (tokensOfSameEncodingIndex < tokensOfSameEncoding.Length)
				{
					try
					{
						int nBytesToEncode = maxLength - lastHeaderLineLength;
						// When the current line has little room left, the room is measured from
						// the last whitespace, because the fold will happen there.
						if (nBytesToEncode < 16)
						{
							int lastWSPIdx = System.Math.Max(result.LastIndexOf(Constant.SPACEB), result.LastIndexOf(Constant.TABB));
							nBytesToEncode = maxLength - (result.GetLength() - lastWSPIdx);
						}
						if (nBytesToEncode < 16)
						{
							nBytesToEncode = maxLength - 1;
						}
						// The chars taken are the byte budget scaled by 3/4 and halved. This
						// leaves room for multi-byte chars; then 2 more chars are removed unless
						// the rest fits.
						int to = tokensOfSameEncodingIndex + nBytesToEncode * 3 / 4 / 2;
						if (to > tokensOfSameEncoding.Length)
						{
							to = tokensOfSameEncoding.Length;
						}
						else
						{
							to -= 2;
						}
						codec.SetDecodedData(GetBytes(GetSubstring(tokensOfSameEncoding, tokensOfSameEncodingIndex, to), encoding));
						codec.SetAction(2);
						byte[] encodedBytes = codec.GetEncodedData();
						encodedWords.Append(encodedWordPrefix, 0, encodedWordPrefix.Length);
						encodedWords.Append(encodedBytes, 0, encodedBytes.Length);
						encodedWords.Append(encodedWordSuffix, 0, encodedWordSuffix.Length);
						if (to < tokensOfSameEncoding.Length)
							encodedWords.Append(Constant.CRLFB, 0, Constant.CRLFB.Length);
						lastHeaderLineLength = FlushToken(result, encodedWords.GetBytes(), lastHeaderLineLength, maxLength);
						tokensOfSameEncodingIndex = to;
						// Every later encoded word in this run is preceded by a space.
						encodedWords.Set(Constant.SPACEB);
					}
					catch (System.Exception)
					{
						break;
					}
				}
			}
		}
		
		/// <summary>Encodes and folds the specified text.
		/// </summary>
		/// <param name="headerName">the name of the header to be encoded & folded.
		/// </param>
		/// <param name="headerValue"> the value of the header to be encoded & folded.
		/// </param>
		/// <param name="maxLength">  the maximum length a folded line can have.
		/// </param>
		/// <param name="outgoingEncoding"> the outgoing encoding hint to be used.
		/// </param>
		/// <returns>         the folded & encoded header value.
		/// </returns>
		public static string EncodeAndFoldHeader(string headerName, string headerValue, int maxLength, string outgoingEncoding)
		{
			CustomByteBuffer result = new CustomByteBuffer();
			result.Append(headerName);
			
			string tokenData = "";
			string tokensOfSameEncoding = "";
			string lastTokenEncoding = "";
			string lastEncoding = "";
			string previousEncoding = "";
			for (int i = 0; i < headerValue.Length; i++)
			{
				char c = headerValue[i];
				if (c == '\r' || c == '\n')
					c = ' ';
				if (c == ' ' || c == '\t')
				{
					tokenData += tokensOfSameEncoding;
					tokensOfSameEncoding = c + "";
					lastTokenEncoding = "";
				}
				else if (c == '"')
				{
					// A quote mark preceded by a backslash stays inside the run.
					if (!tokensOfSameEncoding.ToString().EndsWith("\\", System.StringComparison.Ordinal))
					{
						tokenData += tokensOfSameEncoding;
						if (tokenData.Length > 0)
						{
							FlushTokensOfSameEncoding(result, tokenData, lastEncoding, previousEncoding, maxLength);
						}
						tokenData = "";
						FlushTokensOfSameEncoding(result, "\"", "", lastEncoding, maxLength);
						previousEncoding = lastEncoding = lastTokenEncoding = "";
						tokensOfSameEncoding = "";
					}
					else
					{
						tokensOfSameEncoding += c + "";
					}
				}
				else
				{
					string encoding = GetCharEncoding(c);
					if (! encoding.Equals(lastTokenEncoding))
					{
						if (encoding.Equals(lastEncoding))
						{
							lastTokenEncoding = encoding;
						}
						else if (!lastEncoding.Equals(outgoingEncoding) && outgoingEncoding.Length > 0)
						{
							if (tokenData.Length > 0)
							{
								FlushTokensOfSameEncoding(result, tokenData, lastEncoding, previousEncoding, maxLength);
							}
							tokenData = "";
							previousEncoding = lastEncoding;
							lastTokenEncoding = lastEncoding = outgoingEncoding;
						}
						else if (!encoding.Equals("") && outgoingEncoding.Length == 0)
						{
							if (tokenData.Length > 0)
							{
								FlushTokensOfSameEncoding(result, tokenData, lastEncoding, previousEncoding, maxLength);
							}
							tokenData = "";
							previousEncoding = lastEncoding;
							lastTokenEncoding = lastEncoding = encoding;
						}
					}
					tokensOfSameEncoding += c + "";
				}
			}
			tokenData += tokensOfSameEncoding;
			
			FlushTokensOfSameEncoding(result, tokenData, lastEncoding, previousEncoding, maxLength);
			
			return Get8BitString(result.GetBytes());
		}
		
		/// <summary>Decodes the specified header value following RFC 2047-2049
		/// </summary>
		/// <param name="value">the header value to be decoded.
		/// </param>
		/// <returns>the decoded header value.
		/// </returns>
		internal string DecodeHeaderValue(string value)
		{
			return DecodeHeaderValueS(value);
		}
		
		/// <summary>Decodes the specified header value following RFC 2047-2049
		/// </summary>
		/// <param name="value">the header value to be decoded.
		/// </param>
		/// <returns>the decoded header value.
		/// </returns>
		public static string DecodeHeaderValueS(string value)
		{
			string valueDecoded = "";
			int begin;
			int pos;
			int idx;
			int end = 0;
			CNetCode codec = new CNetCode(null, new object());
			while (true)
			{
				begin = value.IndexOf("=?", end, System.StringComparison.Ordinal);
				if (begin == - 1)
				{
					break;
				}
				begin += 2; // 2 for skipping "=?" prefix.
				int finish = value.IndexOf("?=", begin, System.StringComparison.Ordinal);
				if (finish == - 1)
				{
					break;
				}
				string unencodedWords = GetSubstring(value, end, begin - 2);
				valueDecoded += ((valueDecoded.Length) > 0)?unencodedWords.Trim():unencodedWords;
				pos = value.IndexOf("?", begin, System.StringComparison.Ordinal);
				if (pos == - 1)
				{
					break;
				}
				string charset = GetSubstring(value, begin, pos);
				pos++; // 1 for skipping '?' prefix.
				idx = value.IndexOf("?", pos, System.StringComparison.Ordinal);
				if (idx == - 1)
				{
					break;
				}
				string encodingScheme = GetSubstring(value, pos, idx);
				idx++; // 1 for skipping '?' prefix.
				end = value.IndexOf("?=", idx, System.StringComparison.Ordinal);
				if (end == - 1)
				{
					// On an unterminated word, the rest of the value from its "=?" is appended as
					// is.
					end = begin - 2;
					break;
				}
				string encodedText = GetSubstring(value, idx, end);
				try
				{
					int format = GetEqualsIgnoreCase(encodingScheme, "b")?1:2;
					if (format == 2)
					{
						encodedText = encodedText.Replace('_', ' ');
					}
					codec.SetEncodedData(Get8BitBytes(encodedText));
					codec.SetFormat(format);
					codec.SetAction(1);
					valueDecoded += GetString(codec.GetDecodedData(), charset);
				}
				catch (System.Exception)
				{}
				end += 2; // 2 for skipping "?=" suffix.
				// If the end of encoded words has a space, skip it.
				if (value.IndexOf(" ", end, System.StringComparison.Ordinal) == end)
					end++; // 1 for skiping space.
			}
			valueDecoded += GetSubstring(value, end);
			string result = "";
			idx = 0;
			while (true)
			{
				begin = valueDecoded.IndexOf("\u001b$@", idx, System.StringComparison.Ordinal);
				if (begin == - 1)
					begin = valueDecoded.IndexOf("\u001b$B", idx, System.StringComparison.Ordinal);
				if (begin == - 1)
				{
					break;
				}
				result += GetSubstring(valueDecoded, idx, begin);
				idx = valueDecoded.IndexOf("\u001b(B", begin, System.StringComparison.Ordinal);
				if (idx == - 1)
					idx = valueDecoded.IndexOf("\u001b(J", begin, System.StringComparison.Ordinal);
				if (idx == - 1)
				{
					// An escape with no closing sequence is kept as raw text from the escape
					// onward.
					idx = begin;
					break;
				}
				idx += 3;
				try
				{
					result += GetString(Get8BitBytes(GetSubstring(valueDecoded, begin, idx)), ENCODING_ISO2022JP);
				}
				catch (System.Exception)
				{}
			}
			if (idx >= 0 && idx < valueDecoded.Length)
			{
				result += GetSubstring(valueDecoded, idx);
			}
			return result.Trim();
		}
		
		/// <summary>Decodes a byte sequence using the incoming encoding.
		/// </summary>
		/// <param name="incomingBytes">the byte sequence to be decoded.
		/// </param>
		/// <param name="offset">the position to start decoding at.
		/// </param>
		/// <param name="length">the number of bytes to decode.
		///  </param>
		/// <returns>the decoded byte sequence.
		/// </returns>
		internal string GetIncomingString(byte[] incomingBytes, int offset, int length)
		{
			return ((incomingEncoding != null) && (incomingEncoding.Length > 0))?GetString(incomingBytes, offset, length, incomingEncoding):GetPlatformString(incomingBytes, offset, length);
		}
		
		/// <summary>Decodes a byte sequence using the incoming encoding.
		/// </summary>
		/// <param name="incomingBytes">the byte sequence to be decoded.
		/// </param>
		/// <returns>the decoded byte sequence.
		/// </returns>
		internal string GetIncomingString(byte[] incomingBytes)
		{
			return ((incomingEncoding != null) && (incomingEncoding.Length > 0))?GetString(incomingBytes, incomingEncoding):GetPlatformString(incomingBytes);
		}
		
		/// <summary>Encodes a string using the outgoing encoding.
		/// </summary>
		/// <param name="outgoingString">the string to be encoded.
		/// </param>
		/// <returns>the encoded byte sequence.
		/// </returns>
		internal byte[] GetOutgoingBytes(string outgoingString)
		{
			return ((outgoingEncoding != null) && (outgoingEncoding.Length > 0))?GetBytes(outgoingString, outgoingEncoding):GetPlatformBytes(outgoingString);
		}
		
		/// <summary>
		/// </summary>
		/// <param name="headerValue"> Header content-type of the incoming message.
		/// 
		/// </param>
		internal void ProcessIncomingContentType(string headerValue)
		{
			if (incomingEncoding == null)
				return;
			
			// Reads the charset parameter, removes quotes and trims it. This runs only when an
			// incoming encoding is set, so in mode 0 (null) the header never changes it.
			int idx = headerValue.ToLower(System.Globalization.CultureInfo.InvariantCulture).IndexOf("charset", System.StringComparison.Ordinal);
			if (idx == - 1)
				return ;
			
			idx = headerValue.IndexOf("=", idx, System.StringComparison.Ordinal);
			if (idx == - 1)
				return ;
			
			int begin = idx + 1;
			idx = headerValue.IndexOf(";", begin, System.StringComparison.Ordinal);
			
			incomingEncoding = (idx == - 1)?GetSubstring(headerValue, begin):GetSubstring(headerValue, begin, idx);
			
			incomingEncoding = incomingEncoding.Trim();
			
			if (incomingEncoding.StartsWith("\"", System.StringComparison.Ordinal) || incomingEncoding.StartsWith("\'", System.StringComparison.Ordinal))
				incomingEncoding = GetSubstring(incomingEncoding, 1);
			
			if (incomingEncoding.EndsWith("\"", System.StringComparison.Ordinal) || incomingEncoding.EndsWith("\'", System.StringComparison.Ordinal))
				incomingEncoding = GetSubstring(incomingEncoding, 0, incomingEncoding.Length - 1);
			
			incomingEncoding = NormalizeEncoding(incomingEncoding);
		}
		
		/// <summary>
		/// Dot-stuffing: a dot at the start of the buffer, and a dot after each LF, is doubled. For
		/// example "a\n.b" becomes "a\n..b".
		/// </summary>
		internal static CustomByteBuffer GetDoubleDoted(CustomByteBuffer value)
		{
			int begin = 0, end;
			byte[] DOT = Get8BitBytes(".");
			byte[] CRLF_DOT = Get8BitBytes("\n.");
			CustomByteBuffer buffer = new CustomByteBuffer();
			if (value.IndexOf(DOT) == 0)
			{
				buffer.Append(DOT).Append(DOT);
				begin = 1;
			}
			// A match at any index, including 0, is an LF followed by a dot that must be
			// doubled.
			while ((end = value.IndexOf(CRLF_DOT, begin)) >= 0)
			{
				buffer.Append(value.GetBytes(begin, end)).Append(CRLF_DOT).Append(DOT);
				begin = end + 2;
			}
			// finally the rest of the chars in the string.
			return buffer.Append(value.GetBytes(begin, value.GetLength()));
		}
	}
}
