/*
 * Collects character, byte and string constants for CR, LF, space, tab and colon, plus helpers
 * reporting the runtime and OS. Static fields are initialized in textual order, so EOLS is set
 * before EOLB converts it to bytes.
 */
using System;
using System.Configuration;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
	class Constant
	{
		
		public static byte[] BYTE0 = new byte[0];
		
		public static char[] CHAR0 = new char[0];
		
		public const string STRING0 = "";
		
		public const char CRC = '\r';
		
		public const char LFC = '\n';
		
		public const char SPACEC = ' ';
		
		public const char TABC = '\t';
		
		public const char COLC = ':';
		
		public const byte CR = (byte) '\r';
		
		public const byte LF = (byte) '\n';
		
		public const byte SPACE = (byte) ' ';
		
		public const byte TAB = (byte) '\t';
		
		public const byte COLB = (byte) ':';
		
		public static string CRS = CRC + "";
		
		public static string LFS = LFC + "";
		
		public static string COLS = COLC + "";
		
		public static string CRLFS = CRS + LFS;
		
		public static byte[] CRB = new byte[]{CR};
		
		public static byte[] LFB = new byte[]{LF};
		
		public static byte[] SPACEB = new byte[]{SPACE};
		
		public static byte[] TABB = new byte[]{TAB};
		
		public static byte[] CRLFB = new byte[]{CR, LF};
		
		public static byte[] CRLFCRLFB = new byte[]{CR, LF, CR, LF};
		
		public const string FILE_SEPARATOR = "\\";
		
		
		public static string GetEOL()
		{
			// Follows the host's Environment.NewLine, so EOLS here may differ from Cnx.EOLS, which
			// is set to CRLF.
			return Environment.NewLine;
		}
		
		public static string GetPlatform()
		{
			// Builds a tag from the runtime's major version, e.g. "DN4" for major version 4.
			return "DN" + Environment.Version.Major;
		}
		
		public static string GetEdition()
		{
			return ".NET 4.0";
		}
		
		public static int GetWinVer()
		{
			// Returns only the OS major version number.
			return Environment.OSVersion.Version.Major;
		}
		
		
		
		
		public static String EOLS = GetEOL();
		
		public static byte[] EOLB = Converter.GetPlatformBytes(EOLS);
		
		
		
		public static String platform = GetPlatform();
		
		static Constant()
		{
			// initialize the configuration manager in ASP.NET in the right thread
			// so it doesn't throw a SecurityException when we first try to access it.
			try
			{
				System.Configuration.ConfigurationSettings.GetConfig("");
			}
			catch (Exception)
			{
				
			}
		}
	}
}
