/*
 * Makes a per-proxy copy of a native proxy DLL. CreateProxy copies the source file, rewrites
 * embedded identifiers in the copy, then rewrites a string-table resource, so the copy carries
 * values derived from ProxyCharacteristics.Id. The derived IDs form a chain in which each is the
 * MD5 of the one before, so one GUID deterministically yields six more. PatchIds turns template
 * GUIDs into several byte encodings, each paired with a replacement of the same length. PatchFile
 * then overwrites those matches in place in the memory-mapped copy, and PatchResources edits
 * string tables through ResourceFile.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using callback.ShellBoost.Core.Ipc;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.Client {

    public class Patcher
    {

        /// <summary>
        /// The Id must be non-empty because every derived GUID and every replacement pattern is
        /// computed from it.
        /// </summary>
        public Patcher(ProxyCharacteristics proxyCharacteristics)
        {
            if (proxyCharacteristics == null)
                throw new ArgumentNullException("proxyCharacteristics");
            if (proxyCharacteristics.Id == Guid.Empty)
                throw new ArgumentException(null, "proxyCharacteristics");
            this.ProxyCharacteristics = proxyCharacteristics;
        }

        public ProxyCharacteristics ProxyCharacteristics
        {
            get;
            private set;
        }

        /// <summary>
        /// Both switches default to false, so CreateProxy runs the ID patch and then the resource
        /// patch unless one of them is set.
        /// </summary>
        public virtual bool DontPatchIds
        {
            get;
            set;
        }

        public virtual bool DontPatchResources
        {
            get;
            set;
        }

        public virtual ILogger Logger
        {
            get;
            set;
        }

        /// <summary>
        /// CallerMemberName fills methodName with the caller's name, and logging does nothing while
        /// Logger is null.
        /// </summary>
        protected virtual void Log(TraceLevel level, object value, [System.Runtime.CompilerServices.CallerMemberName]string methodName = null)
        {
            if (Logger != null)
                Logger.Log(level, value, methodName);
        }

        /// <summary>
        /// PatchIds swaps the textual forms of this template GUID for ProxyCharacteristics.Id. It
        /// has the same value as the 0005 template that is patched in raw and braced form.
        /// </summary>
        private static readonly Guid ShellBoostSourceProxy = new Guid("{0D0C11AE-0005-0000-0000-0000AE110C0D}");

        /// <summary>
        /// This starts the hash chain: InterfaceId = MD5(Id) and LibId = MD5(InterfaceId), then
        /// FolderClassId, ContextMenuId, TraceId and PropertySheetHandlerId each hash the one
        /// before. Every getter recomputes the chain from Id, so PropertySheetHandlerId costs six
        /// MD5 runs, and reordering the chain changes every later value for the same Id.
        /// </summary>
        public Guid InterfaceId
        {
            get
            {
                return ComputeGuidHash(ProxyCharacteristics.Id);
            }
        }

        public Guid LibId
        {
            get
            {
                return ComputeGuidHash(InterfaceId);
            }
        }

        public Guid FolderClassId
        {
            get
            {
                return ComputeGuidHash(LibId);
            }
        }

        public Guid ContextMenuId
        {
            get
            {
                return ComputeGuidHash(FolderClassId);
            }
        }

        public Guid TraceId
        {
            get
            {
                return ComputeGuidHash(ContextMenuId);
            }
        }

        public Guid PropertySheetHandlerId
        {
            get
            {
                return ComputeGuidHash(TraceId);
            }
        }

        /// <summary>
        /// With no target path, the copy goes next to the source as "ZenteVan.&lt;Id in N
        /// format&gt;.&lt;architecture&gt;.dll".
        /// </summary>
        public virtual void CreateProxy(string sourceFilePath, string targetFilePath = null)
        {
            if (sourceFilePath == null)
                throw new ArgumentNullException("sourceFilePath");
            sourceFilePath = Path.GetFullPath(sourceFilePath);
            if (targetFilePath == null)
            {
                var directoryPath = Path.GetDirectoryName(sourceFilePath);
                var fileName = Path.GetFileName(sourceFilePath);
                var processorArchitecture = ProxyCharacteristics.ProcessorArchitecture;
                // With no architecture configured, it is parsed from the second-to-last
                // dot-separated part of the file name. "Proxy.<arch>.dll" splits into three parts
                // and "<arch>" is parsed. "Proxy.dll" has only two parts and throws
                // NotSupportedException, as does a part that fails to parse or parses to Invalid.
                if (processorArchitecture == NativeProxyArchitecture.Invalid)
                {
                    var parts = fileName.Split('.');
                    if (parts.Length <= 2 || !Conversions.TryChangeType(parts[parts.Length - 2], out processorArchitecture) || processorArchitecture == NativeProxyArchitecture.Invalid)
                        throw new NotSupportedException("Don't know how to handle source file path '" + sourceFilePath + "'.");
                }
                var fileName2 = "ZenteVan." + ProxyCharacteristics.Id.ToString("N") + "." + processorArchitecture.ToString() + ".dll";
                targetFilePath = Path.Combine(directoryPath, fileName2);
            }
            else
                targetFilePath = Path.GetFullPath(targetFilePath);

            // Both patch steps below are given targetFilePath, so the edits apply to the copy.
            IOUtilities.FileOverwrite(sourceFilePath, targetFilePath, true, true);
            Log(TraceLevel.Info, "Copied file " + sourceFilePath + " to " + targetFilePath);

            if (!DontPatchIds)
            {
                PatchIds(targetFilePath);
            }

            if (!DontPatchResources)
            {
                PatchResources(targetFilePath);
            }
        }

        /// <summary>
        /// Builds two parallel lists in which new entry i replaces old entry i. Each pair uses the
        /// same encoding and format, so their byte lengths match, as PatchFile requires.
        /// </summary>
        private void PatchIds(string filePath)
        {
            var oldBytesList = new List<byte[]>();
            var newBytesList = new List<byte[]>();

            // ToBinaryText hex-encodes ToByteArray, whose first three fields are little-endian.
            // For example, 00112233-4455-6677-8899-AABBCCDDEEFF becomes
            // "33221100554477668899AABBCCDDEEFF", unlike the "N" form below, so both spellings are
            // patched. Each is added as ANSI (Encoding.Default) and as UTF-16, in upper and lower
            // case.
            var oldGuidString = ToBinaryText(ShellBoostSourceProxy).ToUpperInvariant();
            var newGuidString = ToBinaryText(ProxyCharacteristics.Id).ToUpperInvariant();

            oldBytesList.Add(Encoding.Default.GetBytes(oldGuidString));
            newBytesList.Add(Encoding.Default.GetBytes(newGuidString));

            oldBytesList.Add(Encoding.Default.GetBytes(oldGuidString.ToLowerInvariant()));
            newBytesList.Add(Encoding.Default.GetBytes(newGuidString.ToLowerInvariant()));

            oldBytesList.Add(Encoding.Unicode.GetBytes(oldGuidString));
            newBytesList.Add(Encoding.Unicode.GetBytes(newGuidString));

            oldBytesList.Add(Encoding.Unicode.GetBytes(oldGuidString.ToLowerInvariant()));
            newBytesList.Add(Encoding.Unicode.GetBytes(newGuidString.ToLowerInvariant()));

            // A raw GUID in string form
            oldGuidString = ShellBoostSourceProxy.ToString("N").ToUpperInvariant();
            // "N" formatting gives lowercase hex, so the string is uppercased first and the
            // lowercase variants are derived from that.
            newGuidString = ProxyCharacteristics.Id.ToString("N").ToUpperInvariant();

            oldBytesList.Add(Encoding.Default.GetBytes(oldGuidString));
            newBytesList.Add(Encoding.Default.GetBytes(newGuidString));

            oldBytesList.Add(Encoding.Default.GetBytes(oldGuidString.ToLowerInvariant()));
            newBytesList.Add(Encoding.Default.GetBytes(newGuidString.ToLowerInvariant()));

            oldBytesList.Add(Encoding.Unicode.GetBytes(oldGuidString));
            newBytesList.Add(Encoding.Unicode.GetBytes(newGuidString));

            oldBytesList.Add(Encoding.Unicode.GetBytes(oldGuidString.ToLowerInvariant()));
            newBytesList.Add(Encoding.Unicode.GetBytes(newGuidString.ToLowerInvariant()));

            // These are seven template GUIDs as raw 16-byte values, each mapped to one derived ID,
            // with the 0005 template mapped to Id itself.
            oldBytesList.Add(new Guid("0D0C11AE-0001-0000-0000-0000AE110C0D").ToByteArray());
            newBytesList.Add(LibId.ToByteArray());

            oldBytesList.Add(new Guid("0D0C11AE-0002-0000-0000-0000AE110C0D").ToByteArray());
            newBytesList.Add(FolderClassId.ToByteArray());

            oldBytesList.Add(new Guid("0D0C11AE-0003-0000-0000-0000AE110C0D").ToByteArray());
            newBytesList.Add(PropertySheetHandlerId.ToByteArray());

            oldBytesList.Add(new Guid("0D0C11AE-0004-0000-0000-0000AE110C0D").ToByteArray());
            newBytesList.Add(TraceId.ToByteArray());

            oldBytesList.Add(new Guid("0D0C11AE-0005-0000-0000-0000AE110C0D").ToByteArray());
            newBytesList.Add(ProxyCharacteristics.Id.ToByteArray());

            oldBytesList.Add(new Guid("0D0C11AE-0006-0000-0000-0000AE110C0D").ToByteArray());
            newBytesList.Add(InterfaceId.ToByteArray());

            oldBytesList.Add(new Guid("0D0C11AE-0007-0000-0000-0000AE110C0D").ToByteArray());
            newBytesList.Add(ContextMenuId.ToByteArray());

            // The same seven GUIDs appear in braced "B" form as uppercase UTF-16: 38 characters,
            // or 76 bytes. This is the longest pattern, so it sets PatchFile's window size.
            oldBytesList.Add(Encoding.Unicode.GetBytes(new Guid("0D0C11AE-0001-0000-0000-0000AE110C0D").ToString("B").ToUpperInvariant()));
            newBytesList.Add(Encoding.Unicode.GetBytes(LibId.ToString("B").ToUpperInvariant()));

            oldBytesList.Add(Encoding.Unicode.GetBytes(new Guid("0D0C11AE-0002-0000-0000-0000AE110C0D").ToString("B").ToUpperInvariant()));
            newBytesList.Add(Encoding.Unicode.GetBytes(FolderClassId.ToString("B").ToUpperInvariant()));

            oldBytesList.Add(Encoding.Unicode.GetBytes(new Guid("0D0C11AE-0003-0000-0000-0000AE110C0D").ToString("B").ToUpperInvariant()));
            newBytesList.Add(Encoding.Unicode.GetBytes(PropertySheetHandlerId.ToString("B").ToUpperInvariant()));

            oldBytesList.Add(Encoding.Unicode.GetBytes(new Guid("0D0C11AE-0004-0000-0000-0000AE110C0D").ToString("B").ToUpperInvariant()));
            newBytesList.Add(Encoding.Unicode.GetBytes(TraceId.ToString("B").ToUpperInvariant()));

            oldBytesList.Add(Encoding.Unicode.GetBytes(new Guid("0D0C11AE-0005-0000-0000-0000AE110C0D").ToString("B").ToUpperInvariant()));
            newBytesList.Add(Encoding.Unicode.GetBytes(ProxyCharacteristics.Id.ToString("B").ToUpperInvariant()));

            oldBytesList.Add(Encoding.Unicode.GetBytes(new Guid("0D0C11AE-0006-0000-0000-0000AE110C0D").ToString("B").ToUpperInvariant()));
            newBytesList.Add(Encoding.Unicode.GetBytes(InterfaceId.ToString("B").ToUpperInvariant()));

            oldBytesList.Add(Encoding.Unicode.GetBytes(new Guid("0D0C11AE-0007-0000-0000-0000AE110C0D").ToString("B").ToUpperInvariant()));
            newBytesList.Add(Encoding.Unicode.GetBytes(ContextMenuId.ToString("B").ToUpperInvariant()));

            // There are 22 pairs in all: 8 text forms of the source proxy GUID, 7 raw template
            // GUIDs and 7 braced template GUIDs.
            PatchFile(filePath, oldBytesList.ToArray(), newBytesList.ToArray());
        }

        /// <summary>
        /// Makes one forward pass over the mapped file. At each offset it reads a window as long as
        /// the longest pattern and tries the patterns in list order, and the first match is
        /// overwritten in place.
        /// </summary>
        private void PatchFile(string filePath, byte[][] oldBytes, byte[][] newBytes)
        {
            if (filePath == null)
                throw new ArgumentNullException("filePath");
            if (oldBytes == null)
                throw new ArgumentNullException("oldBytes");
            if (newBytes == null)
                throw new ArgumentNullException("newBytes");
            // The lengths must match pair by pair because each replacement is written over the old
            // bytes, so the file never grows or shrinks.
            if (oldBytes.Length != newBytes.Length)
                throw new ArgumentException(null, "newBytes");
            if (oldBytes.Length == 0)
                return;
            for (var i = 0; i < oldBytes.Length; i++) {
                if (oldBytes[i].Length != newBytes[i].Length)
                    throw new ArgumentException(null, "newBytes");
            }

            var bytes = new byte[oldBytes.Max(a => a.Length)];
            var index = 0;
            using (var mmf = MemoryMappedFile.CreateFromFile(filePath, FileMode.Open))
            using (var mmva = mmf.CreateViewAccessor())
            {
                for (var i = 0; i < mmva.Capacity;)
                {
                    var count = (int)Math.Min(mmva.Capacity - i, bytes.Length);
                    var read = mmva.ReadArray(i, bytes, 0, count);
                    if (read == 0)
                        break;                    
                    // A match advances past the replaced bytes so they are not scanned again: a
                    // 32-byte match at offset 100 resumes at 132, while a miss moves on one byte.
                    var step = 1;
                    for (var k = 0; k < oldBytes.Length; k++)
                    {
                        if (StartsWith(oldBytes[k], bytes))
                        {
                            mmva.WriteArray(i, newBytes[k], 0, newBytes[k].Length);
                            // index numbers the applied patches and is used only in log output.
                            Log(TraceLevel.Info, "Apply patch #" + index + " to " + filePath + " at " + i + " (" + i.ToHex() + ")");
                            Log(TraceLevel.Verbose, " Old bytes: " + oldBytes[k].ToHexa());
                            Log(TraceLevel.Verbose, " New bytes: " + newBytes[k].ToHexa());
                            step = oldBytes[k].Length;
                            index++;
                            break;
                        }
                    }
                    i += step;
                }
            }
        }

        /// <summary>
        /// Tests whether bytes2 begins with bytes1, which needs bytes2 to be at least as long as
        /// bytes1. PatchFile ensures this by sizing its window to the longest pattern.
        /// </summary>
        internal static bool StartsWith(byte[] bytes1, byte[] bytes2)
        {
            for (int k = 0; k < bytes1.Length; k++) {
                if (bytes1[k] != bytes2[k])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Rewrites string-table entries whose ID has an entry in the map. Only APPSTRID is mapped,
        /// to Id in "N" form (32 lowercase hex digits), and other resource types are only logged.
        /// </summary>
        private void PatchResources(string filePath)
        {
            var strings = new Dictionary<IDS, string>();
            strings[IDS.APPSTRID] = ProxyCharacteristics.Id.ToString("N");
            using (var file = new ResourceFile(filePath, false))
            {
                foreach (var resource in file.Resources)
                {
                    Log(TraceLevel.Info, "Resource(" + resource.GetType().Name + "): " + resource);
                    var item = resource as StringResource;
                    if (item != null)
                    {
                        // This iterates over a snapshot, so SetValue can change entries without
                        // touching the collection being enumerated.
                        foreach (var pair in item.Strings.ToArray())
                        {
                            Log(TraceLevel.Verbose, " String Table " + pair.Key + "='" + pair.Value + "'");
                            string value;
                            if (strings.TryGetValue((IDS)pair.Key, out value)) {
                                Log(TraceLevel.Info, " Set String Table '" + resource.Name + "' Value (" + pair.Key + "/" + ((IDS)pair.Key).ToString() + "): '" + value + "'");
                                item.SetValue(pair.Key, value);
                            }
                        }
                    }
                }
                // Commit runs once, after every resource has been visited and before the file is
                // disposed.
                file.Commit();
            }
        }

        /// <summary>
        /// MD5 yields exactly 16 bytes, the length the Guid constructor takes, so the digest
        /// becomes a GUID directly, and the same input always gives the same GUID.
        /// </summary>
        private static Guid ComputeGuidHash(Guid guid)
        {
            Guid result;
            using (var md5 = MD5.Create()) {
                result = new Guid(md5.ComputeHash(guid.ToByteArray()));
            }
            return result;
        }

        /// <summary>
        /// Writes two uppercase hex digits per byte in ToByteArray order, 32 characters in all.
        /// </summary>
        private static string ToBinaryText(Guid guid)
        {
            var bytes = guid.ToByteArray();
            var builder = new StringBuilder();
            foreach (var b in bytes)
            {
                builder.AppendFormat("{0:X2}", b);
            }
            return builder.ToString();
        }
    }
}
