/*
 * Reads the list of files a scene file depends on from an encrypted metadata block stored near its
 * end, and reports them to the add-in host as references. GetReferences checks the file, then
 * ProcessFile follows a 16-byte trailer to a second header, decrypts the block with Crypt and
 * passes the XML to ProcessXML. Each AssemblyFileReferences node is base64-decoded into one path
 * per line, and AddFileReference resolves each path into the shared list. Failures become an
 * unsuccessful result rather than an exception, and reference updates are refused.
 */
using System;
using System.Collections.Generic;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.SDK.Common;
using ProviderPropertyResult = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult;
using System.IO;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using System.Xml.Linq;
using System.Text;
using System.Linq;
using VREDProvider.FileReferences;
using System.Globalization;

namespace VREDProvider
{
    public class FileReferenceProvider : JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils.FileReferenceServiceBase
    {
        /// <summary>
        /// Both flags tell the host that references cannot be rewritten, and UpdateReferences
        /// agrees by always failing.
        /// </summary>
        public override bool SupportsReferenceUpdates
        {
            get { return false; }
        }

        public override bool SupportsUpdate
        {
            get { return false; }
        }

        /// <summary>
        /// Never throws: a missing file, a bad trailer, non-hex digits, decrypted text that is not
        /// XML or bad base64 all reach the catch, which returns empty arrays, the exception and
        /// false.
        /// </summary>
        public override GetReferencesResult GetReferences(SourceFile file, ProviderPropertyManagerInstance propertyManagerInstance)
        {
            try
            {
                List<FileReference> references                             = new List<FileReference>();
                List<ProviderPropertyResult> providerPropertyResults       = new List<ProviderPropertyResult>();
                string fileName                                            = Path.GetFullPath(file.FileName);

                Logger.Log($"===========================================================");
                Logger.Log($"GetReferences -> fileName: {fileName}");
                Logger.Log($"===========================================================");
                Console.WriteLine($"===========================================================");
                Console.WriteLine($"GetReferences -> fileName: {fileName}");
                Console.WriteLine($"===========================================================");

                // The name is checked as given, so a relative name resolves against the current
                // working directory, as GetFullPath does.
                if (!File.Exists(file.FileName))
                {
                    Logger.Log($"File {fileName} doesn't exist!");
                    Console.WriteLine($"File {fileName} doesn't exist!");
                    throw new FileNotFoundException();
                }

                ProcessFile(file, references, fileName);

                return new GetReferencesResult(references.ToArray(), providerPropertyResults.ToArray(), null, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine("Caught exception!");
                return new GetReferencesResult(Array.Empty<FileReference>(),
                                               Array.Empty<ProviderPropertyResult>(),
                                               ex,
                                               false);
            }
        }

        private void ProcessFile(SourceFile file, List<FileReference> references, string fileName)
        {
            // The stream comes back positioned on the 16-byte trailer at the end of the file.
            using (FileStream fs = OpenFileAndSeekEnd(file, fileName))
            {
                // The trailer value is the distance from the end back to the header, e.g.
                // VREDMETA00000400 gives 1024, so the header is read at Length-1024.
                int signatureOffset = ExtractMetaDataValue(fs);
                // A wrong signature yields int.MinValue and fails here, and the upper bound keeps
                // the backward seek inside the file.
                if (signatureOffset <= 0 || signatureOffset > fs.Length)
                {
                    Logger.Log($"Invalid metadata offset in file {fileName}");
                    throw new InvalidDataException("Invalid metadata offset in file " + fileName);
                }
                fs.Seek(-signatureOffset, SeekOrigin.End);
                int dataSize = ExtractMetaDataValue(fs);
                // Reading the header moved the position 16 bytes forward, so the data starts right
                // after it and must end by the end of file; a size of zero passes here but then
                // fails when the XML is parsed.
                if (dataSize < 0 || dataSize > fs.Length - fs.Position)
                {
                    Logger.Log($"Invalid metadata size in file {fileName}");
                    throw new InvalidDataException("Invalid metadata size in file " + fileName);
                }

                Console.WriteLine("size: " + dataSize.ToString());

                string decryptedData = ReadAndDecryptMetaData(fs, dataSize);

                ProcessXML(references, fileName, decryptedData);
            }
        }

        /// <summary>
        /// Each of the 16 bytes becomes the char with the same code; the first 8 must match the
        /// signature and the last 8 are parsed as hexadecimal, e.g. 0000001F gives 31.
        /// </summary>
        private static int ExtractMetaDataValue(FileStream fs)
        {
            byte[] signature_block = new byte[16];
            fs.Read(signature_block, 0, 16);

            String signature = "";
            foreach(byte b in signature_block)
            {
                signature += Convert.ToChar(b).ToString();
            }

            String length = signature.Substring(8, 8);

            signature = signature.Substring(0, 8);

            if (signature.Equals("VREDMETA"))
            {
                return int.Parse(length, System.Globalization.NumberStyles.HexNumber);
            }

            // else return an invalid size
            return int.MinValue;
        }

        /// <summary>
        /// A fresh Crypt is used so that the keystream starts at the first data byte, and each
        /// decrypted byte becomes the char with the same code, so the text is read one byte per
        /// character, not as UTF-8.
        /// </summary>
        private static string ReadAndDecryptMetaData(FileStream fs, int size)
        {
            byte[] data_block = new byte[size];
            fs.Read(data_block, 0, size);

            Crypt crypt = new Crypt();

            String data = "";
            for (int i = 0; i < data_block.Length; i++)
            {
                byte code = crypt.code(data_block[i]);
                data += Convert.ToChar(code).ToString();
            }

            return data;
        }


        /// <summary>
        /// Only direct children of the root are examined, names match ignoring case, and every
        /// matching node appends to the same list.
        /// </summary>
        private void ProcessXML(List<FileReference> references, string fileName, String decryptedData)
        {
            IEnumerable<XElement> nodes = from nd in XElement.Parse(decryptedData).Elements()
                                          select nd;

            Console.WriteLine("Found " + nodes.Count().ToString() + " xml nodes in " + fileName);

            foreach (XElement node in nodes)
            {
                if (node.Name.ToString().Equals("AssemblyFileReferences", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    ExtractReferences(references, fileName, node);
                }
            }
        }

        private static FileStream OpenFileAndSeekEnd(SourceFile file, string fileName)
        {
            FileStream fs = System.IO.File.OpenRead(fileName);

            if (!fs.CanRead)
            {
                Logger.Log($"Can't read from file {fileName}");
                Console.WriteLine($"Can't read from file {fileName}");
                throw new Exception("Can't read from file + fileName");
            }

            // A file shorter than 16 bytes makes this seek throw.
            fs.Seek(-16, SeekOrigin.End);

            return fs;
        }

        private void ExtractReferences(List<FileReference> references, string fileName, XElement node)
        {
            var bytes = Convert.FromBase64String(node.Value.ToString());

            using (StringReader sr = new StringReader(Encoding.UTF8.GetString(bytes)))
            {
                string path;
                while ((path = sr.ReadLine()) != null)
                {
                    // files and paths including '|' are VRED shaders
                    if (path.Contains("|"))
                    {
                        // Only a line with exactly one '|' is cut to its first part, so a|b
                        // becomes a while a|b|c stays whole.
                        string[] line_parts = path.Split('|');
                        
                        if (line_parts.Length == 2)
                            path = line_parts[0];
                    }

                    // Relative paths resolve against the current working directory, not the scene
                    // file's folder, and an empty line makes this throw, which fails the whole
                    // result.
                    string full_path = System.IO.Path.GetFullPath(path);

                    Uri uri = new Uri(full_path);
                    if (uri.IsFile)
                    {
                        // full_path is a file, if it doesn't exist, maybe it's relative
                        AddFileReference(references, fileName, full_path);

                    }

                }
            }
        }

        /// <summary>
        /// A path that exists is kept; otherwise whether the bare file name exists is checked against
        /// the working directory, and when it does not, the reference is placed beside the scene
        /// file. The stored path is always just the
        /// file name.
        /// </summary>
        private void AddFileReference(List<FileReference> references, string fileName, string path)
        {
            var localFile = System.IO.Path.GetFileName(path);
            // For example, a missing C:\tex\wheel.png with no wheel.png in the working directory
            // and a scene at D:\scenes\car.x becomes D:\scenes\wheel.png.
            if (!System.IO.File.Exists(path) && !System.IO.File.Exists(localFile))
            {
                // the path might have included the filename, let's try just the path
                var sourcePath = System.IO.Path.GetDirectoryName(fileName);
                path = sourcePath + System.IO.Path.DirectorySeparatorChar + localFile;
            }

            // The resolved path doubles as the id, so two lines resolving to one path give two
            // entries with equal ids.
            var refId = path;
            var storedPath = localFile;

            Logger.Log($"Adding file reference: ====================================");
            Logger.Log($"Assembly:  {fileName}");
            Logger.Log($"refId: {refId}");
            Logger.Log($"storedPath:  {storedPath}");
            Logger.Log($"===========================================================");

            FileReference r = new FileReference(refId, path, storedPath, UpdateSupport.True, null);

            references.Add(r);
        }

        /// <summary>
        /// Always returns a result that carries a NotSupportedException and empty arrays.
        /// </summary>
        public override UpdateReferencesResult UpdateReferences(SourceFile file, FileReferenceIn[] references, ProviderPropertyManagerInstance propertyManagerInstance)
        {
            try
            {
                throw new NotSupportedException();
            }
            catch (Exception ex)
            {
                return new UpdateReferencesResult(Array.Empty<UpdatedFileReference>(), Array.Empty<ProviderPropertyResult>(), ex);
            }
        }

    }
}
