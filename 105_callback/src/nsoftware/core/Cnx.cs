/*
 * Holds the shared state and helpers that connection-style components build on: error codes,
 * buffer sizes, line-ending byte arrays and process-wide security switches, plus per-instance
 * charset conversion, a lock object and deferred exceptions. A static constructor fills the
 * line-ending arrays and detects Mono before any instance exists. Each instance then needs a
 * non-null sync object and takes its charset mode from the default encoding. Failures recorded
 * with SetPendingException are later rethrown by ThrowPendingException. Text settings of the form
 * name=value reach the class through Do_Config, which parses them with ConfigSetting and routes
 * them to the matching static or instance setter.
 */
using System.Collections.Concurrent;
using System;
using System.Data;
using System.Globalization;
using nsoftware.core.j2cs;

namespace nsoftware.core
{
	class Cnx : IDisposable
	{
		
		
		
		public const int MYERR_ERROR = 0;
		
		public const int MYERR_SHOULDNT_HAPPEN = 508;
		
		public const int MYERR_TIMEOUT = 201;
		
		public const int MYERR_INVALID_ARGUMENT_TODO = 202;
		
		public const int MYERR_CANT_CREATE_TEMPFILE = 285;
		
		public const int MYERR_INTERRUPTED = 301;
		
		public const int MYERR_IO_CANT_OPEN_FILE = 303;
		
		public const int MYERR_IO_CANT_WRITE_FILE = 304;
		
		public const int MYERR_IO_CANT_READ_FILE = 305;
		
		public const int MYERR_IO_CANT_CREATE_FILE = 306;
		
		public const int MYERR_FIPS_UNSUPPORTED = 4001;
		
		public const int USERERR = 699;
		
		public const int SYSERR = 700;
		
		public const int MYERR_FUNCTIONALITY_UNAVAILABLE = 702;
		
		public const int MYERR_APPLICATION_ERROR = -1;
		
		protected internal const int DEFAULT_BUFFER_SIZE = 64 * 1024;
		
		protected internal const int DEFAULT_IN_BUFFER_SIZE = 1024 * 1024;
		
		protected internal const int DEFAULT_OUT_BUFFER_SIZE = 256 * 1024;
		
		protected internal const int DEFAULT_IPD_IN_BUFFER_SIZE = 64 * 1024;
		
		protected internal const int DEFAULT_IPD_OUT_BUFFER_SIZE = 16 * 1024;
		
		
		
		public static byte[] BYTE0 = new byte[0];
		
		public static char[] CHAR0 = new char[0];
		
		public const string STRING0 = "";
		
		public const int CR = 13;
		
		public const int LF = 10;
		
		public const string CRS = "\r";
		
		public const string LFS = "\n";
		
		public const string CRLFS = CRS + LFS;
		
		public const string COLS = ":";
		
		public const int REPORT_NOTHING = 1;
		
		public const int REPORT_DATA_SENT = 2;
		
		public const int REPORT_BYTES_SENT = 3;
		
		public const int SSL_STARTMODE_AUTOMATIC = 0;
		
		public const int SSL_STARTMODE_IMPLICIT = 1;
		
		public const int SSL_STARTMODE_EXPLICIT = 2;
		
		public const int SSL_STARTMODE_NONE = 3;
		
		public const int NONE = 0;
		
		public const int ERROR = 1;
		
		public const int INFO = 2;
		
		public const int DETAILED = 3;
		
		public const int DEBUG = 0;
		
		
		
		public const int LOG_NONE = 0;
		
		public const int LOG_INFO = 1;
		
		public const int LOG_VERBOSE = 2;
		
		public const int LOG_DEBUG = 3;
		
		public const int LOG_DEFAULT = 1;

		/// <summary>
		/// Bit flags combined in the instance field useInternalSecurityAPI; any set bit makes
		/// GetUseInternalSecurityAPI return true.
		/// </summary>
		public const int USEINTERNALSECURITYAPI_USER = 1;
		public const int USEINTERNALSECURITYAPI_TLS13 = 2;
		public const int USEINTERNALSECURITYAPI_HTTP2 = 4;
		public const int USEINTERNALSECURITYAPI_SSLPROVIDER = 8;
		public const int USEINTERNALSECURITYAPI_JAVAFIPSTLS = 1073741824;

		public const int RNG_ALGORITHM_DEFAULT = 1;
		public const int RNG_ALGORITHM_HASH_DRBG = 2;

		/// <summary>
		/// Allocated zeroed here and filled with CR and LF bytes by the static constructor before
		/// the class is first used.
		/// </summary>
		public static byte[] CRB = new byte[1];
		public static byte[] LFB = new byte[1];
		public static byte[] CRLFB = new byte[2];
		public static byte[] CRLFCRLFB = new byte[4];
		public static String EOLS;
		public static byte[] EOLB;

		public static String FILE_SEPARATOR;

		
		
		/// <summary>
		/// Set by the static constructor when the Mono.Runtime type resolves, and can be overridden
		/// through SetIsMono.
		/// </summary>
		protected static bool isMono = false;


		/// <summary>
		/// Static, so changing it through SetUsePlatformSecurityAPI or Do_Config affects every Cnx
		/// in the process.
		/// </summary>
		public static bool usePlatformSecurityAPI = true;
		public static bool useFIPSCompliantAPI = false;
		protected internal static bool allowWeakAlgorithms = true;
		protected internal static bool allowWeakKeyLengths = true;
		protected internal static int RNGAlgorithm = RNG_ALGORITHM_DEFAULT;
		
		public static bool GetIsMono()
		{
			return isMono;
		}
		
		public static bool IsMonoUnix()
		{
			return isMono && !IsWindows();
		}
		
		public static bool IsWindows()
		{
			// Win32S is compared through its numeric value 0; every Windows family platform,
			// including CE, counts as Windows.
			return Environment.OSVersion.Platform == PlatformID.Win32NT || (int) Environment.OSVersion.Platform == 0 || Environment.OSVersion.Platform == PlatformID.Win32Windows || Environment.OSVersion.Platform == PlatformID.WinCE;
		}
		
		public static bool IsMac()
		{
			return Environment.OSVersion.Platform == PlatformID.MacOSX;
		}

		/// <summary>
		/// Sets or clears only the user bit and leaves the other flags intact: with flags 6 (TLS13
		/// and HTTP2), true gives 7 and false gives 6 again.
		/// </summary>
		public void SetUseInternalSecurityAPI(bool val) { if (val) useInternalSecurityAPI |= USEINTERNALSECURITYAPI_USER; else useInternalSecurityAPI &= ~USEINTERNALSECURITYAPI_USER; }

		/// <summary>
		/// Replaces the whole flag set, including the user bit.
		/// </summary>
		public void SetUseInternalSecurityAPI(int val) { useInternalSecurityAPI = val; }

		public bool GetUseInternalSecurityAPI()
		{
			// True when any flag bit is set, or when the process-wide platform API switch is off
			// even with no flags set.
			return useInternalSecurityAPI != 0 || !usePlatformSecurityAPI;
		}

		public virtual void SetProduct(String val)
		{
			m_Product = val;
		}

		public String GetProduct()
		{
			return m_Product;
		}

		public static void SetUsePlatformSecurityAPI(bool val)
		{
			// Only enabling is checked; disabling is always accepted, so on Mono outside Windows
			// the switch can be turned off but not back on.
			if (val)
			{
				String message = "The 'UsePlatformSecurityAPI' functionality is unavailable in current platform.";
				if (GetIsMono() && !IsWindows()) throw new CoreException(MYERR_FUNCTIONALITY_UNAVAILABLE, message);
			}
			usePlatformSecurityAPI = val;
		}

		public static void SetIsMono(bool val)
		{
			isMono = val;
		}
		
		public bool settingDefaults = false;
		
		/// <summary>
		/// Per-instance converter; the charset and charset mode accessors below all forward to it.
		/// </summary>
		protected internal ConverterEx converter = new ConverterEx(false);
		
		/// <summary>
		/// Holds the first failure recorded by SetPendingException until ThrowPendingException or a
		/// null argument clears it.
		/// </summary>
		protected internal CoreException pendingException = null;
		
		protected internal CoreException userException = null;
		
		protected internal String m_Product = "";
		
		protected internal bool disposed = false;
		
		/// <summary>
		/// Lock target for the exception methods below; SetSyncObj rejects null so the lock
		/// statements have an object to lock.
		/// </summary>
		protected internal Object syncObj = null;

        protected internal int useInternalSecurityAPI = 0;

        static Cnx()
		{
			// Runs once before first use of the class, so the shared byte arrays hold CR and LF by
			// the time any instance or caller reads them.
			CRB[0] = CR;
			LFB[0] = LF;
			CRLFB[0] = CR;
			CRLFB[1] = LF;
			CRLFCRLFB[0] = CR;
			CRLFCRLFB[1] = LF;
			CRLFCRLFB[2] = CR;
			CRLFCRLFB[3] = LF;

			// The line ending is set to CRLF here regardless of the host platform, unlike
			// Constant.EOLS.
			EOLS = CRLFS;
			EOLB = Converter.GetPlatformBytes(EOLS);
			FILE_SEPARATOR = "\\";

			// initialize the configuration manager in ASP.NET in the right thread
			// so it doesn't throw a SecurityException when we first try to access it.
			try
			{
				System.Configuration.ConfigurationSettings.GetConfig("");
			}
			catch (Exception)
			{
				
			}
			try
			{
				// On Mono, the platform security API stays enabled only when running on Windows.
				if (Type.GetType("Mono.Runtime") != null)
				{
					isMono = true;
					usePlatformSecurityAPI = IsWindows();
				}
			}
			catch (TypeLoadException)
			{
			}

		}
		
		/// <summary>
		/// The sync object is stored first, then the charset mode is applied to the converter
		/// already created by the field initializer.
		/// </summary>
		protected internal Cnx(Object syncObj)
		{
			SetSyncObj(syncObj);
			SetCharsetMode(ResolveCharset());
		}

		/// <summary>
		/// Routes finalization to Dispose and swallows any exception it raises.
		/// </summary>
		~Cnx ()
		{
			try
			{
				Dispose();
			}
			catch
			{

			}
		}
		
		public ConverterEx GetConverter()
		{
			return converter;
		}
		
		
		
		public void Dispose()
		{
			try
			{
				// Passes true on the first call and false on later ones, so overrides of
				// Dispose(bool) can tell a first disposal from a repeat; disposed is set and
				// finalization suppressed even if the override throws.
				Dispose(!disposed);
			}
			finally
			{
				disposed = true;
				GC.SuppressFinalize(this);
			}
		}
		
		
		/// <summary>
		/// Hook for subclasses; the base does nothing.
		/// </summary>
		public virtual void Dispose(bool disposing)
		{
		}
		
		public Object GetSyncObj()
		{
			return syncObj;
		}
		
		public virtual void SetSyncObj(Object syncObj)
		{
			if (syncObj == null)
			{
				throw new CoreException(MYERR_INVALID_ARGUMENT_TODO, "Synchronization object cannot be null.");
			}
			this.syncObj = syncObj;
		}
		
		protected internal virtual int ResolveCharset()
		{
			// A default encoding with code page 932 selects charset mode 1; every other code page
			// selects mode 0.
			if (Converter.GetDefaultEncoding().CodePage == 932)
			{
				return 1;
			}
			else
			{
				return 0;
			}
		}
		
		public virtual void SetGuiAvailable(bool guiAvailable)
		{
		}
		
		public virtual bool GetGuiAvailable()
		{
			return false;
		}
		
		public virtual void  SetCharsetMode(int charsetMode)
		{
			converter.SetCharsetMode(charsetMode);
		}
		
		public virtual int GetCharsetMode()
		{
			return converter.GetCharsetMode();
		}
		
		public virtual void SetCharset(String charset)
		{
			converter.SetEncoding(charset);
		}
		
		public virtual String GetCharset()
		{
			return converter.GetEncoding();
		}
		
		
		
		/// <summary>
		/// Keeps only the first exception: once one is pending, later non-null calls are ignored
		/// until a null argument or ThrowPendingException clears it; exceptions that are not
		/// CoreException are wrapped in one.
		/// </summary>
		public virtual void SetPendingException(Exception e)
		{
			lock (syncObj)
			{
				if (e == null)
				{
					pendingException = null;
				}
				else if (pendingException == null)
				{
					if (e is CoreException)
						pendingException = (CoreException) e;
					else
						pendingException = new CoreException(e);
				}
			}
		}
		
		protected internal CoreException GetPendingException()
		{
			return pendingException;
		}
		
		protected internal void ThrowPendingException()
		{
			// The pending exception takes priority; when it is thrown the finally clears it, but
			// the user exception stays for the next call. Each is cleared as it is thrown, so a
			// call with nothing recorded returns normally.
			lock (syncObj)
			{
				if (pendingException != null)
				{
					try
					{
						throw pendingException;
					}
					finally
					{
						pendingException = null;
					}
				}
				if (userException != null)
				{
					try
					{
						throw userException;
					}
					finally
					{
						userException = null;
					}
				}
			}
		}
		
		/// <summary>
		/// Stored without taking the lock, and rethrown by ThrowPendingException only when no
		/// pending exception exists at that call.
		/// </summary>
		public void SetUserException(CoreException e)
		{
			userException = e;
		}
		
		protected internal virtual String Do_Config(ConfigSetting config)
		{
			// Each branch returns the current value as text when the setting is a query, and
			// otherwise applies the value and falls through to return an empty string; unknown
			// names throw. Boolean queries use C# bool formatting, giving "True" or "False".
			if (config.Matches("UsePlatformSecurityAPI"))
			{
				if (config.IsQuery())
				{
					return usePlatformSecurityAPI + "";
				}
				SetUsePlatformSecurityAPI(config.GetValueAsBoolean());
			}
			else if (config.Matches("UseInternalSecurityAPI") || config.Matches("UseManagedSecurityAPI"))
			{
				// UseInternalSecurityAPI and UseManagedSecurityAPI are the inverse view of the
				// same static switch and do not touch the instance flag field.
				if (config.IsQuery())
				{
					return (! usePlatformSecurityAPI) + "";
				}
				SetUsePlatformSecurityAPI(! config.GetValueAsBoolean());
			}
			else if (config.Matches("UseFIPSCompliantAPI"))
			{
				if (config.IsQuery())
				{
					return useFIPSCompliantAPI + "";
				}
				useFIPSCompliantAPI = config.GetValueAsBoolean();
				// Besides storing the flag, forwards the new mode to CryptoProvider.
				CryptoProvider.SetFIPSMode(useFIPSCompliantAPI);
			}
			else if (config.Matches("CryptoProvider"))
			{
				if (config.IsQuery())
				{
					return CryptoProvider.GetProvider().GetName();
				}
				CryptoProvider.SetProvider(config.GetValue());
			}
			else if (config.Matches("charset") || config.Matches("encoding"))
			{
				if (config.IsQuery())
				{
					return GetCharset();
				}
				SetCharset(config.GetValueAsString());
			}
			else if (config.Matches("charsetmode"))
			{
				if (config.IsQuery())
				{
					return GetCharsetMode() + "";
				}
				SetCharsetMode(config.GetValueAsInteger());
			}
			else if (config.Matches("AllowWeakAlgorithms"))
			{
				if (config.IsQuery())
				{
					return allowWeakAlgorithms + "";
				}
				allowWeakAlgorithms = config.GetValueAsBoolean();
			}
			else if (config.Matches("AllowWeakKeyLengths"))
			{
				if (config.IsQuery())
				{
					return allowWeakKeyLengths + "";
				}
				allowWeakKeyLengths = config.GetValueAsBoolean();
			}
			else if (config.Matches("RNGAlgorithm"))
			{
				if (config.IsQuery())
				{
					return RNGAlgorithm + "";
				}
				RNGAlgorithm = config.GetValueAsInteger();
			}
			else
			{
				throw new CoreException(MYERR_INVALID_ARGUMENT_TODO, "Unknown config property name \"" + config.GetProperty() + "\".");
			}
			return "";
		}
		
		public virtual String Do_Config(String configString)
		{
			// Parses the raw text, e.g. "charset" as a query or "charset=utf-8" as a set, with
			// backslash escapes left unprocessed.
			return Do_Config(new ConfigSetting(configString));
		}
		
		public virtual void FireError(CoreException e)
		{
			if (e != null)
			{
				// Null maps to code 0 with "OK"; otherwise the exception's code and message go to
				// the overload below, which does nothing in the base class.
				FireError(e.GetCode(), e.GetMessage());
			}
			else
			{
				FireError(0, "OK");
			}
		}
		
		public virtual void FireError(int code, String description)
		{
		}
		
		public virtual int Mystrlen(String val)
		{
			return val.Length;
		}
		
		public virtual int Mystrcmp(String left, String right)
		{
			return String.Compare(left, right, StringComparison.Ordinal);
		}
		
		public virtual int Mystricmp(String left, String right)
		{
			// Lowercases both sides with the invariant culture, then compares ordinally.
			return Mystrcmp(left.ToLower(CultureInfo.InvariantCulture), right.ToLower(CultureInfo.InvariantCulture));
		}
		
		public virtual int Mystrncmpi(String left, String right, int length)
		{
			// Each side is cut to at most length characters before the case-insensitive ordinal
			// compare, so "ABCx" and "abcy" with length 3 compare equal.
			int leftSubLength = Math.Min(left.Length, length);
			int rightSubLength = Math.Min(right.Length, length);
			return Mystrcmp(Converter.GetSubstring(left.ToLower(CultureInfo.InvariantCulture), 0, leftSubLength), Converter.GetSubstring(right.ToLower(CultureInfo.InvariantCulture), 0, rightSubLength));
		}
		
		public virtual int Mystrncmp(String left, String right, int length)
		{
			// Same as Mystrncmpi but case-sensitive.
			int leftSubLength = Math.Min(left.Length, length);
			int rightSubLength = Math.Min(right.Length, length);
			return Mystrcmp(Converter.GetSubstring(left, 0, leftSubLength), Converter.GetSubstring(right, 0, rightSubLength));
		}
		
		public int Myatoi(String lpStr)
		{
			// Parses a leading integer: optional sign, then digits up to the first non-digit;
			// null, empty, unparsable or out-of-Int32-range text gives 0.
			if (lpStr == null || lpStr.Length == 0)
				return 0;

			int ndx = 0;
			int fnd = 0;
			// The sign is skipped for the digit scan.
			if ('-' == lpStr[0])
				ndx++;
			else if ('+' == lpStr[0])
				ndx++;
			fnd = ndx;
			for (; fnd < lpStr.Length; fnd++)
			{
				if (lpStr[fnd] < '0' || lpStr[fnd] > '9')
				{
					break;
				}
			}
			try
			{
				// Steps back so a '-' is included in the parsed text while a '+' stays excluded.
				// For "-42abc" the scan stops at index 3 and "-42" is parsed; a lone "-" fails to
				// parse and returns 0.
				if ('-' == lpStr[0])
					ndx--;
				return System.Int32.Parse(Converter.GetSubstring(lpStr, ndx, fnd));
			}
			catch (System.Exception)
			{
				return 0;
			}
		}
		
		public int Myatol(String lpStr)
		{
			return Myatoi(lpStr);
		}
		
		/// <summary>
		/// Same scan as Myatoi but parses into Int64, so "5000000000" yields its value instead of
		/// 0.
		/// </summary>
		public long Myatoi64(String lpStr)
		{
			if (lpStr == null || lpStr.Length == 0)
				return 0;

			int ndx = 0;
			int fnd = 0;
			if ('-' == lpStr[0])
				ndx++;
			else if ('+' == lpStr[0])
				ndx++;
			fnd = ndx;
			for (; fnd < lpStr.Length; fnd++)
			{
				if (lpStr[fnd] < '0' || lpStr[fnd] > '9')
				{
					break;
				}
			}
			try
			{
				if ('-' == lpStr[0])
					ndx--;
				return Int64.Parse(Converter.GetSubstring(lpStr, ndx, fnd));
			}
			catch (System.Exception)
			{
				return 0;
			}
		}
		
		/// <summary>
		/// Replies built here use "1"/"0" for booleans, unlike the "True"/"False" returned by
		/// Do_Config queries.
		/// </summary>
		public static String MakeConfigResponse(bool val)
		{
			return val ? "1" : "0";
		}
		
		public static String MakeConfigResponse(int val)
		{
			return val + "";
		}
		
		public static String MakeConfigResponse(String val)
		{
			return val;
		}


    }
}
