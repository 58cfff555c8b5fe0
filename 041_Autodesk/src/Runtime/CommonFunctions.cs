/*
 * Static helpers and extension methods that share no state: each call builds its own crypto
 * provider, stream, regex or dictionary and releases it before returning. Failures reach the
 * caller in one of three ways. The file-oriented methods return a Result with Code -1 and the
 * exception message in Description. The AES and file-hash methods return the sentinel strings
 * "Error" or "0". Other methods let exceptions propagate, for example a null dictionary in
 * CopyDictionary or a zero MaxValue in GetRandomNumber.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Security.AccessControl;
using Autodesk.Model.Results;
using System.Text.RegularExpressions;
using System.Reflection;

namespace Autodesk.Runtime
{
    public static class CommonFunctions
    {
        /// <summary>
        /// Treats unixTime as whole or negative seconds since the Unix epoch and returns a UTC
        /// DateTime, so 0 gives 1970-01-01 00:00:00 UTC and 86400 gives the next midnight.
        /// </summary>
        public static DateTime FromUnixTime(long unixTime)
        {
            var dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return dtDateTime.AddSeconds(unixTime);
        }

        /// <summary>
        /// Subtracting DateTimes ignores Kind, so a Local or Unspecified objdate is measured as if
        /// it were already UTC; Convert.ToInt64 rounds fractional seconds to the nearest whole
        /// second.
        /// </summary>
        public static long ToUnixTime(DateTime objdate)
        {
            var dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return Convert.ToInt64((objdate - dtDateTime).TotalSeconds);
        }

        /// <summary>
        /// Uses the current UTC clock and the epoch, truncating any fraction of a second before
        /// widening to long.
        /// </summary>
        public static long GetUnixTime()
        {
            return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
        }

        /// <summary>
        /// Derives the key from the password and returns the ciphertext as Base64; any exception is
        /// swallowed and the literal string "Error" is returned in its place.
        /// </summary>
        public static string AES_Encrypt(this string input, string pass)
        {
            RijndaelManaged AES = new RijndaelManaged();
            MD5CryptoServiceProvider Hash_AES = new MD5CryptoServiceProvider();
            try
            {
                byte[] Results;
                // A 32-byte buffer gives a 256-bit Rijndael key, but MD5 yields only 16 bytes, so
                // the hash is copied in twice.
                byte[] TDESKey = new byte[32];
                byte[] HashKey = Hash_AES.ComputeHash(ASCIIEncoding.ASCII.GetBytes(pass));
                Array.Copy(HashKey, 0, TDESKey, 0, 16);
                // The second copy starts at offset 15, so it overwrites byte 15 and fills bytes 15
                // to 30; AES_Decrypt must build the key with exactly these offsets or decryption
                // fails.
                Array.Copy(HashKey, 0, TDESKey, 15, 16);
                AES.Key = TDESKey;
                // ECB needs no IV, so the ciphertext alone plus the password is enough to decrypt;
                // identical 16-byte plaintext blocks encrypt to identical output blocks.
                AES.Mode = CipherMode.ECB;
                ICryptoTransform DESEncrypt = AES.CreateEncryptor();
                byte[] Buffer = Encoding.UTF8.GetBytes(input);
                Results = DESEncrypt.TransformFinalBlock(Buffer, 0, Buffer.Length);
                return Convert.ToBase64String(Results);
            }
            catch (Exception ex)
            {
                return "Error";
            }
        }
        /// <summary>
        /// Mirror of AES_Encrypt. The input must be Base64 produced with the same password. Bad
        /// Base64, a wrong password (the padding check fails) or any other exception returns
        /// "Error".
        /// </summary>
        public static string AES_Decrypt(this string input, string pass)
        {
            RijndaelManaged AES = new RijndaelManaged();
            MD5CryptoServiceProvider Hash_AES = new MD5CryptoServiceProvider();
            try
            {
                byte[] Results;
                byte[] TDESKey = new byte[32];
                byte[] HashKey = Hash_AES.ComputeHash(System.Text.ASCIIEncoding.ASCII.GetBytes(pass));
                Array.Copy(HashKey, 0, TDESKey, 0, 16);
                Array.Copy(HashKey, 0, TDESKey, 15, 16);
                AES.Key = TDESKey;
                AES.Mode = CipherMode.ECB;
                ICryptoTransform DESEncrypt = AES.CreateDecryptor();
                byte[] Buffer = Convert.FromBase64String(input);
                Results = DESEncrypt.TransformFinalBlock(Buffer, 0, Buffer.Length);
                return Encoding.UTF8.GetString(Results);
            }
            catch (Exception ex)
            {
                return "Error";
            }
        }

        /// <summary>
        /// Parses two hex digits per byte, and an odd-length string is left-padded with "0". For
        /// example, "ABC" has length 3, so NumBytes is 1 and the string becomes "0ABC", giving
        /// {0x0A, 0xBC}. "ABCD" has length 4, so NumBytes is 2 - 1 = 1, giving {0xAB, 0xCD}.
        /// </summary>
        public static byte[] HexStringToByteArray(this string Input)
        {
            Int64 intStringLength = Input.Length;
            Int64 NumBytes = intStringLength / 2;
            if (intStringLength % 2 == 0)
            {
                // NumBytes becomes the last index rather than a count, which is why the array is
                // sized NumBytes + 1 and the loop uses <=. An empty string gives -1 and therefore
                // an empty array.
                NumBytes = NumBytes - 1;
            }
            else
            {
                Input = "0" + Input;
            }
            byte[] bytes = new byte[NumBytes + 1];
            for (Int64 i = 0; i <= NumBytes; i++)
            {
                // Convert.ToByte with base 16 accepts either letter case but throws
                // FormatException on any non-hex character.
                bytes[i] = Convert.ToByte(Input.Substring(Convert.ToInt32(i * 2), 2), 16);
            }
            return bytes;
        }

        /// <summary>  
        /// 获取文件的MD5码  
        /// </summary>  
        /// <param name="FileInfo">文件</param>  
        /// <example>new FileInfo(@"D:\test\app.txt").GetFileMD5();</example>  
        public static string GetFileMD5(this FileInfo FileInfo)
        {
            return GetFileMD5(FileInfo.FullName);
        }

        /// <summary>  
        /// 获取文件的MD5码  
        /// </summary>  
        /// <param name="strFilePath">文件的全路径</param>  
        /// <example>CommonFunctions.GetFileMD5(@"D:\test\app.txt");</example>  
        public static string GetFileMD5(string strFilePath)
        {
            string strResult = "";
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // A missing file does not throw; the method returns "0" instead of a 32-character
            // digest, so callers must check for that value.
            if (System.IO.File.Exists(strFilePath))
            {
                // FileShare.Read lets other readers keep the file open while it is hashed, but a
                // writer holding it open makes this constructor throw.
                FileStream fileStream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read, FileShare.Read, 8192);
                md5.ComputeHash(fileStream);
                fileStream.Close();
                fileStream = null;

                byte[] result = md5.Hash;
                StringBuilder sb = new StringBuilder();
                byte b = 0;
                foreach (byte c in result)
                {
                    b = c;
                    //注意这里要用X2  
                    sb.Append(string.Format("{0:X2}", b));
                }

                //we are done  
                strResult = sb.ToString();
                md5.Clear();
                md5 = null;

            }
            else
            {
                strResult = "0";
            }
            // X2 formats each byte as two uppercase digits; lowering the whole string gives the
            // usual lowercase hex digest, so the MD5 of an empty file yields 32 lowercase
            // characters.
            return strResult.ToLower();
        }

        /// <summary>  
        /// 获取一个Byte组的MD5码  
        /// </summary>  
        public static string GetMD5(byte[] aryBytes)
        {
            //MD5计算  
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // The result is read back from the provider's Hash property rather than the return
            // value; both hold the same 16 bytes.
            md5.ComputeHash(aryBytes);
            //转成字符串  
            byte[] result = md5.Hash;
            StringBuilder sb = new StringBuilder();
            byte b = 0;
            foreach (byte c in result)
            {
                b = c;
                //注意这里要用X2  
                sb.Append(string.Format("{0:X2}", b));
            }
            //得到MD5  
            string strResult = sb.ToString();
            md5.Clear();
            md5 = null;
            return strResult.ToLower();
        }

        /// <summary>  
        /// 获取文件的SHA码  
        /// </summary>  
        /// <param name="FileInfo">文件</param>  
        /// <example>new FileInfo(@"D:\test\app.txt").GetFileSHA1();</example>
        public static string GetFileSHA1(this FileInfo FileInfo)
        {
            return GetFileSHA1(FileInfo.FullName);
        }

        /// <summary>  
        /// 获取文件的SHA码  
        /// </summary>  
        /// <param name="strFilePath">文件的全路径</param>  
        /// <example>CommonFunctions.GetFileSHA1(@"D:\test\app.txt");</example>  
        public static string GetFileSHA1(string strFilePath)
        {
            string strResult = "";
            SHA1CryptoServiceProvider md5 = new SHA1CryptoServiceProvider();
            // Same flow as GetFileMD5 but with SHA-1, giving 40 lowercase hex characters, or "0"
            // when the file is missing.
            if (System.IO.File.Exists(strFilePath))
            {
                FileStream fileStream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read, FileShare.Read, 8192);
                md5.ComputeHash(fileStream);
                fileStream.Close();
                fileStream = null;

                byte[] result = md5.Hash;
                StringBuilder sb = new StringBuilder();
                byte b = 0;
                foreach (byte c in result)
                {
                    b = c;
                    //注意这里要用X2  
                    sb.Append(string.Format("{0:X2}", b));
                }

                //we are done  
                strResult = sb.ToString();
                md5.Clear();
                md5 = null;

            }
            else
            {
                strResult = "0";
            }
            return strResult.ToLower();
        }

        /// <summary>  
        /// 获取一个Byte组的SHA码  
        /// </summary>  
        public static string GetSHA1(byte[] aryBytes)
        {
            //SHA1计算  
            SHA1CryptoServiceProvider md5 = new SHA1CryptoServiceProvider();
            // Hashes the whole array; a null array throws from ComputeHash rather than returning a
            // sentinel.
            md5.ComputeHash(aryBytes);
            //转成字符串  
            byte[] result = md5.Hash;
            StringBuilder sb = new StringBuilder();
            byte b = 0;
            foreach (byte c in result)
            {
                b = c;
                //注意这里要用X2  
                sb.Append(string.Format("{0:X2}", b));
            }
            //得到SHA1  
            string strResult = sb.ToString();
            md5.Clear();
            md5 = null;
            return strResult.ToLower();
        }

        /// <summary>
        /// Reads objStream from its current position to the end and leaves it open and at the end
        /// afterwards; callers needing the data again must seek back first.
        /// </summary>
        public static string GetStreamSHA1(Stream objStream)
        {
            SHA1CryptoServiceProvider md5 = new SHA1CryptoServiceProvider();
            md5.ComputeHash(objStream);
            byte[] result = md5.Hash;
            StringBuilder sb = new StringBuilder();
            byte b = 0;
            foreach (byte c in result)
            {
                b = c;
                //注意这里要用X2  
                sb.Append(string.Format("{0:X2}", b));
            }
            //得到SHA1  
            string strResult = sb.ToString();
            md5.Clear();
            md5 = null;
            return strResult.ToLower();
        }


        /// <summary>
        /// 设置文件读写权限与父目录一致
        /// </summary>
        /// <example>CommonFunctions.SetFileAccessToParentFolder(@"D:\test\a\app.txt", @"D:\test\");</example>
        public static Result SetFileAccessToParentFolder(string strFilePath, string strFolderPath)
        {
            // Code 1 means success; on any exception Code is -1 and Description carries the
            // message.
            Result obj = new Result();
            try
            {
                // On platforms other than Windows nothing is changed, yet Code is still set to 1.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    FileSecurity fs = new FileInfo(strFolderPath).GetAccessControl();
                    // Passing false turns inheritance back on, so the file keeps the folder's
                    // descriptor plus whatever rules it inherits; the second argument is ignored
                    // when protection is off.
                    fs.SetAccessRuleProtection(false, false);
                    new FileInfo(strFilePath).SetAccessControl(fs);
                }
                obj.Code = 1;
            }
            catch (Exception e)
            {
                obj.Code = -1;
                obj.Description = e.Message;
            }
            return obj;
        }

        /// <summary>
        /// 连接合并多个文件
        /// </summary>
        public static Result JoinFiles(List<string> lstFilePathsToJoin, string strOutputFilePath)
        {
            Result obj = new Result();
            // The chunk files are copied through one shared 2 KB buffer, in the order they appear
            // in the list.
            byte[] buffer = new byte[2048];
            int intReadCount = 0;
            //打开输出目标
            FileStream fsToOutput = new FileStream(strOutputFilePath, FileMode.Create, FileAccess.Write);
            try
            {
                //打开每个分块文件
                for (int i = 0; i <= lstFilePathsToJoin.Count - 1; i++)
                {
                    // FileShare.Delete allows another process to delete a chunk while it is still
                    // being read.
                    FileStream fsToRead = new FileStream(lstFilePathsToJoin[i], FileMode.Open, FileAccess.Read, FileShare.Delete);
                    do
                    {
                        intReadCount = fsToRead.Read(buffer, 0, 2048);
                        fsToOutput.Write(buffer, 0, intReadCount);
                    } while (intReadCount >= 2048);
                    //循环读取整个文件写入目标文件
                    fsToRead.Close();
                }
                fsToOutput.Close();
            }
            catch (Exception e)
            {
                obj.Code = -1;
                obj.Description = e.Message;
            }
            return obj;
        }

        /// <summary>  
        /// 创建临时目录  
        /// </summary>  
        public static Result CreateTempFolder(string BasePath = "")
        {
            // GetTempFileName creates a uniquely named empty file; it is deleted so that the same
            // unique name can be reused as a directory.
            string tmpFile = Path.GetTempFileName();
            string tmpFolder = null;
            Result obj = new Result();
            try
            {
                // A failed delete is ignored, and creating the directory then fails on the
                // existing file and is reported through Code -1.
                System.IO.File.Delete(tmpFile);
            }
            catch (Exception ex)
            {
                //We failed to remove the empty file.
            }

            try
            {
                if (string.IsNullOrEmpty(BasePath))
                {
                    Directory.CreateDirectory(tmpFile);
                    obj.Description = tmpFile;
                }
                else
                {
                    // With a BasePath, only the extension-less temp name is reused. For example, a
                    // temp name tmp1A2B.tmp with BasePath D:\work gives D:\work\tmp1A2B.
                    tmpFolder = Path.Combine(BasePath, Path.GetFileNameWithoutExtension(tmpFile));
                    Directory.CreateDirectory(tmpFolder);
                    // On success Description holds the created folder path, not a message.
                    obj.Description = tmpFolder;
                }
            }
            catch (Exception ex)
            {
                obj.Code = -1;
                obj.Description = ex.Message;
            }

            return obj;
        }

        /// <summary>
        /// Returns a value from 1 to MaxValue inclusive, built from four cryptographically random
        /// bytes. A MaxValue of 0 throws DivideByZeroException.
        /// </summary>
        static public uint GetRandomNumber(uint MaxValue)
        {
            var randomNumber = new byte[4];
            RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
            rng.GetBytes(randomNumber);
            uint value = BitConverter.ToUInt32(randomNumber, 0);

            // For example, a raw value of 10 with MaxValue 6 gives 10 % 6 = 4, plus 1, which is 5.
            return (value % MaxValue) + 1;
        }

        public static bool Between<T>(this T x, T Lower, T Upper)
            where T : IComparable<T>
        {
            // The bounds are exclusive: 5.Between(1, 5) is false, while BetweenInclusive returns
            // true for the same values.
            return (x.CompareTo(Lower) > 0 && x.CompareTo(Upper) < 0);
        }

        public static bool BetweenInclusive<T>(this T x, T Lower, T Upper)
            where T : IComparable<T>
        {
            return (x.CompareTo(Lower) >= 0 && x.CompareTo(Upper) <= 0);
        }

        public static bool isValidOSSFolderName(this string x)
        {
            // The pattern is anchored at both ends, so the whole name must be 3 to 128 characters
            // of lowercase letters, digits, '-', '_' or '.'; uppercase letters fail.
            return VerifyString(x, "^[-_.a-z0-9]{3,128}$");
        }

        public static bool isValidObjectName(this string x)
        {
            // Checks length only; any characters are accepted. A null string throws
            // NullReferenceException.
            return x.Length >= 3 && x.Length <= 1024;
        }

        /// <summary>
        /// Builds a new dictionary and leaves both inputs unchanged. A null argument is treated as
        /// empty. With Overwrite false, keys already present keep Dictionary1's value. For example,
        /// {a:1} merged with {a:2, b:3} gives {a:2, b:3}, or {a:1, b:3} when Overwrite is false.
        /// </summary>
        public static Dictionary<string, string> AppendDictionary(this Dictionary<string, string> Dictionary1, Dictionary<string, string> Dictionary2, bool Overwrite = true)
        {
            // The result uses the default case-sensitive comparer even if an input was built with
            // a case-insensitive one.
            var newDictionary = new Dictionary<string, string>();
            if (Dictionary1 != null)
            {
                foreach (var strKey in Dictionary1.Keys)
                {
                    newDictionary.Add(strKey, Dictionary1[strKey]);
                }
            }

            if (Dictionary2 != null)
            {
                foreach (var strKey in Dictionary2.Keys)
                {
                    if (newDictionary.ContainsKey(strKey))
                    {
                        if (Overwrite == true)
                        {
                            newDictionary[strKey] = Dictionary2[strKey];
                        }
                    }
                    else
                    {
                        newDictionary.Add(strKey, Dictionary2[strKey]);
                    }
                }
            }

            return newDictionary;
        }

        /// <summary>
        /// Shallow copy with the default comparer; unlike AppendDictionary, a null source throws.
        /// </summary>
        public static Dictionary<string, string> CopyDictionary(this Dictionary<string, string> Dictionary)
        {
            var newDictionary = new Dictionary<string, string>();
            foreach (var strKey in Dictionary.Keys)
            {
                newDictionary.Add(strKey, Dictionary[strKey]);
            }

            return newDictionary;
        }

        public static bool VerifyString(this string x, string RegexPattern)
        {
            // A new Regex is compiled on every call, and IsMatch succeeds on a match anywhere in x
            // unless the pattern is anchored.
            var r = new Regex(RegexPattern);
            return (r.IsMatch(x));
        }

        public static string GetApplicationPath()
        {
            // CodeBase is a file URI; taking its directory and passing it through UriBuilder
            // strips the scheme, and UnescapeDataString turns escapes such as %20 back into
            // spaces.
            UriBuilder uri = new UriBuilder(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase));
            return Uri.UnescapeDataString(uri.Path);
        }

    }
}
