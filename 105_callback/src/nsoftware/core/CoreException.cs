/*
 * Defines the core's exception, which carries an integer code next to its message, plus static
 * helpers that extract a message or code from any exception. The wrapping constructors derive the
 * code from the inner exception. A CoreException keeps its own code, a SocketException gives its
 * ErrorCode, and anything else, including null, gets SYSERR.
 */
using System;

namespace nsoftware.core {
	internal class CoreException : Exception
	{
		public const int APPLICATION_ERROR = - 1;
		public const int ERROR = 0;
		public const int USERERR = 699;
		public const int SYSERR = 700;
		
		public static string GetExceptionMessage(Exception e)
		{
			// For a type initializer failure the cause is in the inner exception, so its message
			// is appended on a new line.
			if (e is System.TypeInitializationException)
				return e.Message + "\r\n" + e.InnerException.Message;
			else
				return e.Message;
		}
	
		public static string GetExceptionMessage(Exception e, bool trimWSP)
		{
			string msg = GetExceptionMessage(e);
			if (msg != null & trimWSP)
			{
				// Trims space, tab, CR and LF from both ends. For space, 'a', 'b', newline, the
				// loops stop at start 1 and end 2, and end + 1 keeps 'b'. An all-whitespace
				// message becomes empty.
				int start = 0, end = msg.Length - 1;
				for (; start <= end; start++)
				{
					if (msg[start] != ' ' && msg[start] != '\t' && msg[start] != '\r' && msg[start] != '\n')
						break;
				}
				for (; start <= end; end--)
				{
					if (msg[end] != ' ' && msg[end] != '\t' && msg[end] != '\r' && msg[end] != '\n')
						break;
				}
				if (start > end)
					msg = "";
				else
					msg = Converter.GetSubstring(msg, start, end + 1);
			}
			return msg;
		}
	
		public static string GetExceptionMessageOrDefault(Exception e, string defaultText)
		{
			string e_Message = GetExceptionMessage(e);
			if (e_Message != null && e_Message.Length != 0)
				return e_Message;
			else
				return defaultText;
		}
		
		public static int GetExceptionCode(Exception e)
		{
			return GetCode(e);
		}

		private static int GetCode(Exception e)
		{
			if (e is CoreException)
			{
				return ((CoreException) e).GetCode();
			}
			else if (e is System.Net.Sockets.SocketException)
			{
				return ((System.Net.Sockets.SocketException) e).ErrorCode;
			}
			else
				return SYSERR;
		}
		
		private static string GetMessage(Exception e)
		{
			if (e is CoreException)
			{
				return ((CoreException) e).GetMessage();
			}
			else
				return "System error: " + GetExceptionMessage(e);
		}
		
		private int code = 0;

		public CoreException(Exception e, int code, string message):base(message, e)
		{
			this.code = code;
		}
		public CoreException(int code, string message):this(null, code, message)
		{
		}
		
		public CoreException(string message):this(ERROR, message)
		{ }
			
		public CoreException(Exception e, string message):this(e, GetCode(e), message)
		{ }
		
		/// <summary>
		/// The text comes from the inner exception: a CoreException's message as it stands,
		/// anything else prefixed with "System error: ".
		/// </summary>
		public CoreException(Exception e):this(e, GetMessage(e))
		{ }

		public virtual int GetCode()
		{
			return code;
		}

		public virtual string GetMessage()
		{
			return Message;
		}
	}
}
