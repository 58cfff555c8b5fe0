/*
 * Static, stateless helpers give the rest of the core one place for time, monitor signalling, DNS
 * lookups, socket endpoint queries, file moves, path joining, and text readers and writers over
 * CoreStream. The dictionary helpers lock the map's SyncRoot, so a map is protected only where
 * every access goes through them. The host-address overloads chain downward: GetHostAddress() asks
 * for IPv4, GetHostAddress(bool) supplies the local host name, and ResolveHostAddress does the
 * lookup and the family filter.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Threading;
using nsoftware.core.j2cs;

namespace nsoftware.core {
	internal class CPlatform
	{
		public static long TimeNow()
		{
			// Ticks are 100 ns, so dividing by 10000 gives milliseconds. Subtracting the constant
			// first makes the count start at the moment whose tick value that constant is, rather
			// than at year 1.
			return (DateTime.UtcNow.Ticks - 621355968000000000L) / 10000;
		}
		
		public static void ArrayCopy(byte[] source, int sourceOffset, byte[] destination, int destinationOffset, int length)
		{
			System.Array.Copy(source, sourceOffset, destination, destinationOffset, length);
		}
		
		public static System.Threading.Thread GetCurrentThread()
		{
			return System.Threading.Thread.CurrentThread;
		}
		
		public static void NotifyAll(object syncObj)
		{
			Monitor.PulseAll(syncObj);
		}
		
		public static void Wait(object syncObj, int timeout)
		{
			Monitor.Wait(syncObj, timeout);
		}
		
		public static void WaitUntilNotify(object syncObj)
		{
			Monitor.Wait(syncObj);
		}
		
		public static string GetHostName()
		{
			return Dns.GetHostName();
		}
		
		public static bool IsIPv6Address(IPAddress address)
		{
			return (address.AddressFamily == AddressFamily.InterNetworkV6);
		}
		
		public static IPAddress ResolveHostAddress(string hostName, bool ipv6)
		{
			IPAddress[] addresses = null;
			try
			{
				// Any lookup failure is wrapped in CoreException, whose single-exception
				// constructor takes a SocketException's ErrorCode as the code or uses SYSERR.
				addresses = Dns.GetHostAddresses(hostName);
			}
			catch(Exception e)
			{
				throw new CoreException(e);
			}
			
			for (int i = 0; i < addresses.Length; i++)
			{
				if (ipv6 && IsIPv6Address(addresses[i]))
				{
					return addresses[i];
				}
				else if (!ipv6 && !IsIPv6Address(addresses[i]))
				{
					return addresses[i];
				}
			}
			// Reached when the lookup succeeded but held no address of the wanted family; code 0
			// is CoreException.ERROR.
			throw new CoreException(0, "Could not detect an IPv" + (ipv6? "6": "4") + " address for hostname \"" + hostName + "\".");
		}
		
		public static string GetHostAddress(string hostName, bool ipv6)
		{
			return ResolveHostAddress(hostName, ipv6).ToString();
		}
		
		public static string[] GetHostAddressAll(string hostName)
		{
			// Starts as a one-element array holding an empty string. Callers get the same array
			// back when the lookup throws or returns no addresses, so the result is never an empty
			// array.
			string[] addressesText = new string[]{""};
			try
			{
				IPAddress[] addresses = null;
				addresses = Dns.GetHostAddresses(hostName);
				if(addresses.Length != 0)
					addressesText = new string[addresses.Length];
				for (int i = 0; i < addresses.Length; i++)
				{
					addressesText[i] = addresses[i].ToString();
				}
			}
			catch(Exception)
			{
				addressesText = new string[]{""};
			}
			return addressesText;
		}
		
		public static string GetHostAddress(bool ipv6)
		{
			return GetHostAddress(GetHostName(), ipv6);
		}
		
		public static string GetHostAddress()
		{
			return GetHostAddress(false);
		}
		
		public static System.Object Get(IDictionary map, System.Object key)
		{
			// Locking SyncRoot serialises this read only against code that locks the same object,
			// such as Put, Remove, Clear and ContainsKey below.
			lock (map.SyncRoot)
			{
				return map[key];
			}
		}
		
		public static void Put(IDictionary map, System.Object key, System.Object value)
		{
			lock (map.SyncRoot)
			{
				map[key] = value;
			}
		}
		
		public static void Remove(IDictionary map, System.Object key)
		{
			lock (map.SyncRoot)
			{
				map.Remove(key);
			}
		}
		
		public static void Clear(IDictionary map)
		{
			lock (map.SyncRoot)
			{
				map.Clear();
			}
		}
		
		public static bool ContainsKey(IDictionary map, System.Object key)
		{
			lock (map.SyncRoot)
			{
				return map.Contains(key);
			}
		}
		
		public static void Insert(JavaVector vector, int index, System.Object value)
		{
			vector.Insert(index, value);
		}
		
		public static int IndexOf(JavaVector vector, System.Object value)
		{
			return IndexOf(vector, value, 0);
		}
		
		public static int IndexOf(JavaVector vector, System.Object value, int startIndex)
		{
			for (int i = startIndex; i < vector.Count; i++)
			{
				object obj = vector[i];
				// Null matches null, and otherwise Equals is called on the stored element, so no
				// method is ever called on a null element.
				if ((obj == null && value == null) || (obj != null && obj.Equals(value)))
				{
					return i;
				}
			}
			return - 1;
		}
		
		public static int LastIndexOf(JavaVector vector, System.Object value)
		{
			for (int i = vector.Count - 1; i >= 0; i--)
			{
				object obj = vector[i];
				if ((obj == null && value == null) || (obj != null && obj.Equals(value)))
				{
					return i;
				}
			}
			return - 1;
		}
		
		public static System.Collections.IEnumerator Keys(IDictionary map)
		{
			if (map is Hashtable)
			{
				// Enumerating a clone means later changes to a Hashtable do not affect this
				// enumerator; other IDictionary types are enumerated live.
				map = (IDictionary) ((Hashtable) map).Clone();
			}
			return Enumerator(map.Keys);
		}
		
		public static System.Collections.IEnumerator Enumerator(ICollection c)
		{
			return c.GetEnumerator();
		}
		
		public static int Size(IDictionary map)
		{
			return map.Count;
		}
		
		public static int GetLocalPort(Socket s)
		{
			if (s == null)
			{
				return 0;
			}
			else if (s.LocalEndPoint == null)
			{
				return 0;
			}
			else
				return ((IPEndPoint) s.LocalEndPoint).Port;
		}
		
		public static string GetLocalHost(Socket s)
		{
			if (s == null)
			{
				return "";
			}
			else if (s.LocalEndPoint == null)
			{
				return "";
			}
			else
				return ((IPEndPoint) s.LocalEndPoint).Address.ToString();
		}
		
		public static bool MoveFile(JavaFile src, JavaFile dest)
		{
			return MoveFile(src.GetAbsolutePath(), dest.GetAbsolutePath());
		}
		
		public static bool MoveFile(string srcFile, string destPath)
		{
			JavaFile destFile = new JavaFile(destPath);
			JavaFile src = new JavaFile(srcFile);
			// A directory is moved inside destPath under its own name, so destPath acts as the
			// parent. This branch returns true unless Directory.Move throws.
			if(src.IsDirectory())
			{
				Directory.Move(srcFile, Path.Combine(destPath, src.GetName()));
			}
			else
			{
				// For a file, an existing directory destination receives the file under its own
				// name; any other destPath is the full target passed to RenameTo.
				if(destFile.IsDirectory())
				{
					return src.RenameTo(new JavaFile(Path.Combine(destPath, src.GetName())));
				}
				else
				{
					return src.RenameTo(destFile);
				}
			}
			return true;
		}
		
		public static string PathCombineNoChecks(string rootDir, string subDir)
		{
			if (rootDir == null || rootDir.Length == 0)
			{
				return subDir;
			}
			else if (subDir == null || subDir.Length == 0)
			{
				return rootDir;
			}
			else if (subDir.StartsWith("\\", StringComparison.Ordinal) || subDir.StartsWith("/", StringComparison.Ordinal))
			{
				return subDir;
			}
			else
			{
				rootDir = rootDir.Replace("\\\\", "/");
				subDir = subDir.Replace("\\\\", "/");
				System.String result = rootDir;
				if (!result.EndsWith("/", StringComparison.Ordinal))
				{
					result += "/";
				}
				result += subDir;
				// After joining, e.g. "a" and "b" become "a/b", each forward slash is replaced by
				// a string built from JavaFile.separator.
				return result.Replace("/", JavaFile.separator.Replace("\\\\", "\\\\\\\\"));
			}
		}
		
		public static string GetRemoteHost(Socket s)
		{
			if (s == null || s.RemoteEndPoint == null)
			{
				return "";
			}
			else
				return ((IPEndPoint) s.RemoteEndPoint).Address.ToString();
		}
		
		public static int GetRemotePort(Socket s)
		{
			if (s == null || s.RemoteEndPoint == null)
			{
				return 0;
			}
			else
				return ((IPEndPoint) s.RemoteEndPoint).Port;
		}
		
		public static bool Exists(string file)
		{
			return (new JavaFile(file)).Exists();
		}
		
		/// <summary> Mimics BufferedReader.
		/// </summary>
		public static TextReader GetBufferedReader(CoreStream inputStream)
		{
			return new StreamReader(inputStream);
		}
		
		
		public static TextReader GetBufferedReader(CoreStream inputStream, string charset)
		{
			try {
				// Encoding.GetEncoding throws for an unknown charset name; the catch then falls
				// back to StreamReader's default encoding instead of failing.
				return new StreamReader(inputStream, System.Text.Encoding.GetEncoding(charset));
			}
			catch {
				return new StreamReader(inputStream);
			}
		}
		
		
		
		/// <summary> Mimics BufferedWriter.
		/// </summary>
		public static TextWriter GetBufferedWriter(CoreStream outputStream)
		{
			return new StreamWriter(outputStream);
		}
		
		
		public static TextWriter GetBufferedWriter(CoreStream outputStream, string charset)
		{
			try {
				return new StreamWriter(outputStream, System.Text.Encoding.GetEncoding(charset));
			}
			catch {
				return new StreamWriter(outputStream);
			}
		}
		
		
		/// <summary>Returns the number of available but not yet read bytes in the stream.
		/// </summary>
		/// <param name="inputStream">the stream to be queried.
		/// </param>
		/// <returns>the number of available but not yet read bytes in the stream.
		/// </returns>
		public static long GetStreamLength(CoreStream inputStream)
		{
			long length;
			try
			{
				System.IO.Stream stream = inputStream.BaseStream;
				// A seekable base stream reports what is left to read: Length 100 at Position 30
				// gives 70. Other streams rely on CoreStream.Available.
				length = stream.CanSeek ? stream.Length - stream.Position : inputStream.Available();
			}
			catch (System.IO.IOException)
			{
				// An IOException retries with Available, and a second IOException reports 0 rather
				// than throwing.
				try
				{
					length = inputStream.Available();
				}
				catch (System.IO.IOException)
				{
					length = 0;
				}
			}
			return length;
		}
		
		public static System.Object Create(System.Type c)
		{
			return System.Activator.CreateInstance(c);
		}

		/// <summary>Returns true if the given string represents an existing file.
		/// </summary>
		/// <param name="file">file path.
		/// </param>
		/// <returns> true if the given string represents an existing file.
		/// </returns>
		public static bool GetFileExistsSafe(string file)
		{
			// Null, empty and NUL-containing paths return false before any JavaFile is built.
			if (file == null || file.Length == 0)
				return false;
			else if (file.IndexOf('\0') >= 0)
				return false;
			else
				return new JavaFile(file).Exists();
		}
	}
}
