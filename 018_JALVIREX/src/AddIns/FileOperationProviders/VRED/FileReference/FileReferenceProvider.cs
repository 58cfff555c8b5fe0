/*
 * Reads the file references stored in an encrypted metadata block at the end of a file and returns
 * them to the host as factory-built IFileReference objects. GetReferences checks the file, then
 * ProcessFile reads a 16-byte trailer to find the block and a second header inside the block for
 * the payload length. It decrypts that payload with a fresh Crypt and parses it as XML. Base64
 * text in matching child elements holds one "absolute|relative" line per reference. Exceptions
 * come back inside the result instead of being thrown, and reference updates are refused.
 */
namespace JALVIREX.AddIns.FileOperationProviders.VRED.FileReference
{
    using JALVIREX.AddIns.Contracts;
    using JALVIREX.Providers.Contracts;
    using JALVIREX.Providers.Contracts.SDK;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;

    public sealed class FileReferenceProvider : IFileReferenceProvider
    {
        private IFileOperationProviderTypesFactory typesFactory;

        public FileReferenceProvider(IFileOperationProviderTypesFactory typesFactory)
        {
            this.typesFactory = typesFactory;
        }

        //IFileReferenceProvider
        public bool SupportsReferenceUpdates => false;

        /// <summary>
        /// On success this returns the references with a null error. On any exception it returns an
        /// empty reference list that carries the exception.
        /// </summary>
        public IGetReferencesResult GetReferences(ISourceFile file, IProviderPropertyManager providerPropertyManager)
        {
            try
            {
                //full fileName is expected
                Path.GetFullPath(file.FileName);

                if (!File.Exists(file.FileName))
                    throw new FileNotFoundException();

                // ProcessXML fills a List before returning, so errors raised inside the lazy
                // ExtractReferences surface here, within the try.
                var references = ProcessFile(file.FileName);
                return typesFactory.CreateGetReferencesResult(references, Array.Empty<IProviderPropertyResult>(), null, false);
            }
            catch (Exception ex)
            {
                return typesFactory.CreateGetReferencesResult(Array.Empty<IFileReference>(), Array.Empty<IProviderPropertyResult>(), ex, false);
            }
        }

        private IEnumerable<IFileReference> ProcessFile(string fileName)
        {
            var file = OpenFileAndSeekEnd(fileName);

            try
            {
                // The read starts 16 bytes before the end, where OpenFileAndSeekEnd left the
                // stream. A tag mismatch yields Int32.MinValue, which the check below rejects.
                int sizeOfMetaData = ExtractMetaDataValue(file);

                if (sizeOfMetaData < 0 || sizeOfMetaData > file.Length)
                    throw new InvalidDataException("Invalid meta data size in file " + fileName);

                //the last sizeOfMetaData bytes are the same meta data - so we skip them
                file.Seek(-sizeOfMetaData, SeekOrigin.End);

                // For example, a trailer of VREDMETA000001A0 gives 0x1A0 = 416, so the stream
                // moves to 416 bytes before the end. A header there of VREDMETA00000180 then gives
                // a 384-byte payload that starts right after it.
                int size = ExtractMetaDataValue(file);

                // The payload must fit between the current position and the end of the file, so
                // the read below stays inside the file.
                if (size < 0 || size > file.Length - file.Position)
                    throw new InvalidDataException("Invalid meta data size in file " + fileName);

                //read and decrypt
                string decryptedData = ReadAndDecryptMetaData(file, size);

                var references = ProcessXML(decryptedData);

                return references;
            }
            finally
            {
                file.Close();
            }
        }

        /// <summary>
        /// Reads 16 bytes at the current position: an 8-character tag followed by 8 hex digits. A
        /// matching tag returns the hex value; non-hex digits make Int32.Parse throw a
        /// FormatException, which GetReferences reports.
        /// </summary>
        static int ExtractMetaDataValue(FileStream fs)
        {
            byte[] meta = new byte[16];
            fs.Read(meta, 0, 16);
            string strMeta = "";
            foreach (var m in meta)
            {
                // Convert.ToChar maps each byte to the char with the same code, so the tag is
                // compared byte for byte.
                strMeta += Convert.ToChar(m).ToString();
            }

            string str = strMeta.Substring(8);
            strMeta = strMeta.Substring(0, 8);

            if (strMeta.Equals("VREDMETA"))
                return Int32.Parse(str, System.Globalization.NumberStyles.HexNumber);

            return Int32.MinValue;
        }

        static string ReadAndDecryptMetaData(FileStream fs, int size)
        {
            byte[] dataArr = new byte[size];
            fs.Read(dataArr, 0, size);
            // A new Crypt per payload starts its keystream at the first position, which lines up
            // with the first payload byte.
            Crypt crypt = new Crypt();
            string decrypytedMetaData = "";
            for (int i = 0; i < dataArr.Length; ++i)
            {
                byte c = crypt.Code(dataArr[i]); //decrypt
                decrypytedMetaData += Convert.ToChar(c).ToString();
            }

            return decrypytedMetaData;
        }

        private IEnumerable<IFileReference> ProcessXML(string decryptedData)
        {

            // Only the root's direct children are examined; deeper elements are not searched.
            IEnumerable<XElement> nodes = XElement.Parse(decryptedData)
                .Elements()
                .Select(nd => nd);

            List<IFileReference> references = new List<IFileReference>();
            references.AddRange(nodes
                                        .Where(n => IsReferenceNode(n))
                                        .SelectMany(ExtractReferences)
                 );

            return references;
        }

        bool IsReferenceNode(XElement node)
        {
            // The name match ignores case, so an element spelled in lower case also counts.
            return node.Name.ToString().Equals("AssemblyFileReferences", StringComparison.InvariantCultureIgnoreCase);
        }

        private static FileStream OpenFileAndSeekEnd(string fileName)
        {
            FileStream fs = System.IO.File.OpenRead(fileName);

            if (!fs.CanRead)
                throw new Exception("Can't read from file + fileName");

            // This places the stream on the last 16 bytes, where ExtractMetaDataValue expects the
            // trailer. A file shorter than 16 bytes makes Seek throw.
            fs.Seek(-16, System.IO.SeekOrigin.End);

            return fs;
        }

        private IEnumerable<IFileReference> ExtractReferences(XElement node)
        {
            byte[] decodedBytes = Convert.FromBase64String(node.Value.ToString());
            string base64DecodedNode = Encoding.UTF8.GetString(decodedBytes);
            using (var reader = new System.IO.StringReader(base64DecodedNode))
            {
                // An empty line leaves parts[0] empty, so Path.GetFullPath throws and the whole
                // call ends with an error result. Only lines whose Uri uses the file scheme
                // produce a reference.
                while (reader.ReadLine() is string s)
                {
                    string[] parts = s.Split(new char[] { '|' });

                    string absPath = Path.GetFullPath(parts[0]);
                    string relPath = String.Empty;

                    // If the second field is missing or empty, relPath stays empty and
                    // CreateFileReference builds the paths from the file name.
                    if (parts.Count() > 1 && !String.IsNullOrEmpty(parts[1]))
                        relPath = parts[1];

                    var uri = new Uri(absPath);

                    if (uri.IsFile)
                    {
                        yield return CreateFileReference(absPath, relPath);
                    }
                }
            }
        }

        IFileReference CreateFileReference(string absPath, string relPath)
        {
            string fileName = Path.GetFileName(absPath);
            string displayName = fileName;
            // For example, on Windows, C:\scenes\car.vpb with no relative path gives the display
            // name car.vpb and .\car.vpb for both paths. A stored relative path replaces both
            // paths but not the display name.
            string runtimeRelPath = $".{Path.DirectorySeparatorChar}{fileName}";

            string configuredRelPath = runtimeRelPath;
            if (!String.IsNullOrEmpty(relPath))
            {
                configuredRelPath = relPath;
                runtimeRelPath = relPath;
            }
            return typesFactory.CreateFileReference(displayName, configuredRelPath, runtimeRelPath, UpdateSupport.False, null);
        }

        /// <summary>
        /// Always returns a NotImplementedException error with empty lists, which matches
        /// SupportsReferenceUpdates being false.
        /// </summary>
        public IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references, IProviderPropertyManager providerPropertyManager)
        {
            var error = new NotImplementedException();
            return typesFactory.CreateUpdateReferencesResult( Array.Empty<IUpdatedFileReference>(), Array.Empty<IProviderPropertyResult>(), error);
        }
    }
}
