/*
 * Reads and rewrites the drawing file references held in a sheet set file whose bytes are stored
 * in transformed form. Each public method first Decodes the file into a uniquely named XML file in
 * the temp folder and loads it with XmlResolver set to null. It then walks the AcSmSheet elements
 * directly under AcSmSheetSet and under each AcSmSubset. GetReferenceFiles returns paths keyed by
 * reference IDs joined with ';', and UpdateReferenceFiles takes keys in that same form, edits the
 * props, saves and Encodes back over the source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace JALVIREX.Addins.FileServices.AutoCAD.SheetSet
{
    public static class DSTEncoder
    {
        private const string PROPNAME_FILENAME = "FileName";
        private const string PROPNAME_RELATIVEFILENAME = "Relative_FileName";
 
        private const string ELEMENT_ACSMSHEETSET = "AcSmSheetSet";
        private const string ELEMENT_ACSMSUBSET = "AcSmSubset";
        private const string ELEMENT_ACSMSHEET = "AcSmSheet";
        private const string ELEMENT_ACSMACDBLAYOUTREFERENCE = "AcSmAcDbLayoutReference";
        private const string ELEMENT_ACSMPROP = "AcSmProp";
        private const string ATTRIBUTE_PROPNAME = "propname";
        private const string ATTRIBUTE_ID = "ID";

        /// <summary>
        /// Joins several reference IDs into one dictionary key and splits them apart again. For
        /// example, IDs "a" and "b" sharing one file become the key "a;b".
        /// </summary>
        private static readonly char REFID_SEPERATOR = ';';

        /// <summary>
        /// Case-insensitive ordinal compare, used for path roots and reference IDs. Prop names
        /// elsewhere are matched case-sensitively.
        /// </summary>
        private static bool AreStringsEqual(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Maps each sheet's layout reference ID to a path: FileName when it is non-empty and
        /// exists on disk, otherwise Relative_FileName when non-empty. A sheet with neither, or
        /// without an AcSmAcDbLayoutReference child, is left out.
        /// </summary>
        private static Dictionary<string, string> GetReferencePaths(XmlNodeList sheets)
        {
            Func<XmlElement, /*propName*/string, /*propValue*/string> getReferencePath = (x, propName) =>
            {
                // Scans the direct AcSmProp children and returns the text of the first one whose
                // propname matches exactly, or an empty string when none matches.
                foreach (XmlElement prop in x.SelectNodes(ELEMENT_ACSMPROP))
                {
                    if (prop.GetAttribute(ATTRIBUTE_PROPNAME).Equals(propName, StringComparison.Ordinal))
                    {
                        return prop.InnerText;
                    }
                }
                return string.Empty;
            };

            Dictionary<string, string> results = new Dictionary<string, string>();

            foreach (XmlElement sheet in sheets)
            {
                // The element indexer returns the first child element with this name, so only one
                // layout reference per sheet is read.
                XmlElement reference = sheet[ELEMENT_ACSMACDBLAYOUTREFERENCE];
                if (reference != null)
                {
                    string refId = reference.GetAttribute(ATTRIBUTE_ID);
                    string filePath = getReferencePath(reference, PROPNAME_FILENAME);
                    if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                    {
                        // Dictionary.Add throws ArgumentException if two sheets in the same list
                        // carry the same ID.
                        results.Add(refId, filePath);
                    }
                    else
                    {
                        string relFilePath = getReferencePath(reference, PROPNAME_RELATIVEFILENAME);
                        if (!string.IsNullOrEmpty(relFilePath))
                        {
                            results.Add(refId, relFilePath);
                        }
                    }//..else
                }
            }//..foreach

            return results;
        }

        /// <summary>
        /// Builds a path to fullPath relative to baseDir using Uri.MakeRelativeUri. For example,
        /// baseDir C:\Sets and fullPath C:\Sets\Dwg\A.dwg give Dwg\A.dwg, which is returned as
        /// .\Dwg\A.dwg. C:\Other\B.dwg gives ..\Other\B.dwg, which already starts with a dot and is
        /// returned as is.
        /// </summary>
        private static string GetRelativePath(string baseDir, string fullPath)
        {

            Uri u1 = new Uri(fullPath);
            // The trailing separator makes Uri treat baseDir as a directory. Without it, the
            // relative path would be computed from baseDir's parent.
            baseDir = (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString())) ?
                            baseDir + Path.DirectorySeparatorChar :
                            baseDir;
            Uri u2 = new Uri(baseDir);
            // Unescaping turns URI escapes such as %20 back into characters such as spaces.
            string result = Uri.UnescapeDataString(u2.MakeRelativeUri(u1).ToString().Replace('/', Path.DirectorySeparatorChar));
            // The leading dot this guarantees is what GetReferenceFiles uses to recognise a stored
            // value as relative.
            return (!result.StartsWith(".")) ? ".\\" + result : result;
        }

        /// <summary>
        /// A path containing a colon or starting with two backslashes counts as absolute. A relative path is only computed when both
        /// paths share a root; otherwise only FileName is rewritten and Relative_FileName keeps its
        /// old value.
        /// </summary>
        private static void UpdateReferencePaths(string dir, XmlNodeList sheets, string refId, string refFilePath)
        {
            bool isFullPath = refFilePath.Contains(":") || refFilePath.StartsWith(@"\\", StringComparison.Ordinal);
            // A relative refFilePath is resolved against the sheet set directory to get the value
            // written to FileName.
            string filePath = (isFullPath) ? refFilePath : Path.GetFullPath(Path.Combine(dir, refFilePath));
            string relativePath = null;
            if (isFullPath)
            {
                // For example, dir on C:\ and a reference on D:\ have different roots, so
                // relativePath stays null.
                if (AreStringsEqual(Path.GetPathRoot(dir), Path.GetPathRoot(refFilePath)))
                {
                    relativePath = GetRelativePath(dir, refFilePath);
                }
            }
            else
            {
                relativePath = refFilePath;
            }

            // Sets the text of the first matching AcSmProp and returns true. When no such prop
            // exists, nothing is added and it returns false.
            Func<XmlElement, string, string, bool> setPath = (x, propName, propValue) =>
            {
                foreach (XmlElement prop in x.SelectNodes(ELEMENT_ACSMPROP))
                {
                    if (prop.GetAttribute(ATTRIBUTE_PROPNAME).Equals(propName, StringComparison.Ordinal))
                    {
                        prop.InnerText = propValue;
                        return true;
                    }
                }
                return false;
            };


            foreach (XmlElement sheet in sheets)
            {
                XmlElement reference = sheet[ELEMENT_ACSMACDBLAYOUTREFERENCE];
                
                // IDs are matched case-insensitively, and every matching sheet in the list is
                // updated, not just the first.
                if (reference!=null && AreStringsEqual(reference.GetAttribute(ATTRIBUTE_ID), refId))
                {
                    // Absolute Path
                    setPath(reference, PROPNAME_FILENAME, filePath);

                    // Relave Path
                    if (relativePath!=null)
                        setPath(reference, PROPNAME_RELATIVEFILENAME, relativePath);
                }
            }
        }

        /// <summary>
        /// Read the Layout Reference paths of a sheetset file, grouped by file path
        /// </summary>
        /// <param name="dstFilePath"></param>
        public static Dictionary<string /*refId1;refId2*/, string /*Absolute Path*/> GetReferenceFiles(string dstFilePath)
        {
            // A new Guid per call keeps the temp XML name unique, so parallel calls don't share a
            // file.
            string xmlFileName = Guid.NewGuid().ToString() + ".xml";
            string locator = Path.GetDirectoryName(dstFilePath);
            string tmpFilePath = Path.Combine(Path.GetTempPath(), xmlFileName);

            try
            {
                Decode(dstFilePath, tmpFilePath);

                List<KeyValuePair<string, string>> refList = new List<KeyValuePair<string, string>>();

                XmlDocument xmlDoc = new XmlDocument();
                // With no resolver, external entities and DTDs referenced by the XML are not
                // fetched.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(tmpFilePath);
                // Takes the first AcSmSheetSet child of the root. When there is none, refList
                // stays empty and an empty dictionary is returned.
                XmlElement sheetSetElem = xmlDoc.DocumentElement[ELEMENT_ACSMSHEETSET];
                if (sheetSetElem != null)
                {
                    // Pairs go into a list rather than a dictionary, so an ID repeated between the
                    // top level and a subset is only caught when referencePaths is filled.
                    refList.AddRange(GetReferencePaths(sheetSetElem.SelectNodes(ELEMENT_ACSMSHEET)).ToArray().ToList());

                    // Subsets are optional
                    foreach (XmlElement subset in sheetSetElem.SelectNodes(ELEMENT_ACSMSUBSET))
                    {
                        refList.AddRange(GetReferencePaths(subset.SelectNodes(ELEMENT_ACSMSHEET)).ToArray().ToList());
                    }
                }

                // Relative reference paths are resolved against the directory containing dstFilePath
                Dictionary<string, string> referencePaths = new Dictionary<string, string>();
                // Values starting with a dot are the relative ones and are made absolute against
                // locator; other values are kept. A duplicate ID here makes Add throw.
                refList.ForEach((kvp) => referencePaths.Add(kvp.Key, (kvp.Value.StartsWith(".")) ? Path.GetFullPath(Path.Combine(locator, kvp.Value)) : kvp.Value));

                // Reference ids sharing the same file path are joined into a single key
                Dictionary<string, string> results = new Dictionary<string, string>();
                // Grouping is by exact path string, so the same file written with different letter
                // case forms separate groups. For example, IDs a and b both at C:\X\1.dwg yield
                // the key "a;b" mapped to C:\X\1.dwg.
                foreach (IGrouping<string, KeyValuePair<string, string>> group in referencePaths.GroupBy(kvp => kvp.Value))
                {
                    string filePath = string.Empty;
                    List<string> refIds = new List<string>();
                    foreach (KeyValuePair<string, string> kvp in group)
                    {
                        refIds.Add(kvp.Key);
                        filePath = kvp.Value;
                    }
                    // Path.Combine returns filePath unchanged when it is rooted, so this mainly
                    // normalises it through GetFullPath.
                    results.Add(string.Join(REFID_SEPERATOR.ToString(), refIds), Path.GetFullPath(Path.Combine(locator, filePath)));
                }

                return results;
            }
            finally
            {
                // Runs on success and on any exception from Decode or XML loading, so the temp
                // file doesn't remain.
                if (File.Exists(tmpFilePath)) File.Delete(tmpFilePath);
            }
        }

        /// <summary>
        /// Each refs key may hold several IDs joined by ';', as GetReferenceFiles produces. Its
        /// value is written to every sheet whose layout reference has one of those IDs.
        /// </summary>
        public static void UpdateReferenceFiles(string dstFilePath, Dictionary<string/*refId1;refId2*/, string /*Reference FilePath */> refs)
        {
            // Checked before any file is touched, so a null map leaves dstFilePath unchanged.
            if (refs == null) throw new ArgumentNullException("refs");

            
            string xmlFileName = Guid.NewGuid().ToString() + ".xml";
            string dir = Path.GetDirectoryName(dstFilePath);
            string tmpFilePath = Path.Combine(Path.GetTempPath(), xmlFileName);
            
            try
            {
                Decode(dstFilePath, tmpFilePath);

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(tmpFilePath);

                XmlElement sheetSetElem = xmlDoc.DocumentElement[ELEMENT_ACSMSHEETSET];
                // Returns without saving or encoding, so dstFilePath keeps its old content. The
                // finally block still removes the temp file.
                if (null == sheetSetElem) return;

                foreach (KeyValuePair<string, string> refInfo in refs)
                {
                    string refIds = refInfo.Key;
                    string refFilePath = refInfo.Value;

                    // In case of multiple refIds are contained in single string, split them before updatinv file path.
                    var refIdsList = Enumerable.ToList<string>(refIds.Split(REFID_SEPERATOR));
                    
                    refIdsList.ForEach((refId) =>
                    {
                        // Top-level sheets are searched once per ID, and each subset is searched
                        // the same way below.
                        UpdateReferencePaths(dir, sheetSetElem.SelectNodes(ELEMENT_ACSMSHEET), refId, refFilePath);
                    });

                    // Subsets are optional
                    foreach (XmlElement subset in sheetSetElem.SelectNodes(ELEMENT_ACSMSUBSET))
                    {
                        refIdsList.ForEach((refId) =>
                        {
                            UpdateReferencePaths(dir, subset.SelectNodes(ELEMENT_ACSMSHEET), refId, refFilePath);
                        });
                    }

                }//..foreach

                if (File.Exists(tmpFilePath)) File.Delete(tmpFilePath);
                // UTF8Encoding(false) writes no byte order mark, so the encoded file starts with
                // the XML content itself.
                using (var sw = new StreamWriter(tmpFilePath, false, new UTF8Encoding(false)))
                {
                    xmlDoc.Save(sw);
                    sw.Close();
                }
                // Encode deletes dstFilePath first and then writes the new content in its place.
                Encode(tmpFilePath, dstFilePath);
            }
            finally
            {
                if (File.Exists(tmpFilePath)) File.Delete(tmpFilePath);
            }
        }

        /// <summary>
        /// Writes the transformed bytes of xmlFilePath to dstFilePath, 1024 bytes at a time. Each
        /// byte is mapped on its own, so the output has the same length as the input. The source is
        /// opened with FileShare.None, so the open fails if another handle has it open.
        /// </summary>
        internal static void Encode(string xmlFilePath, string dstFilePath)
        {
            // Deleted up front because dstFilePath is then opened with FileMode.CreateNew, which
            // throws if the file exists.
            if (File.Exists(dstFilePath)) File.Delete(dstFilePath);

            const int BUFF_SIZE = 1024;
            using (var br = new BinaryReader(File.Open(xmlFilePath,FileMode.Open, FileAccess.Read, FileShare.None)))
            {
                using (var bw = new BinaryWriter(File.Open(dstFilePath, FileMode.CreateNew,FileAccess.Write, FileShare.None)))
                {
                    int len = 0;
                    byte[] buffer = new byte[BUFF_SIZE];

                    while ((len = br.Read(buffer, 0, BUFF_SIZE)) != 0)
                    {
                        if (len > 0)
                        {
                            // Encode
                            byte[] encodedBuffer = new byte[len];
                            for (int nIndex = 0; nIndex < len; nIndex++)
                            {
                                byte byteData = buffer[nIndex];
                                // C# precedence applies here: + binds before &, and & before ^, so
                                // the XOR with 29 is applied last, to the masked sum.
                                byteData = (byte)((byteData ^ 128) + 17 & 255 ^ 29);
                                encodedBuffer[nIndex] = byteData;
                            }
                            bw.Write(encodedBuffer);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Undoes Encode step by step in reverse order, so Decode of an Encoded file gives back the
        /// original bytes. The source is opened with FileShare.Read, so other readers may keep it
        /// open.
        /// </summary>
        internal static void Decode(string dstFilePath, string xmlFilePath)
        {
            // Clears any leftover file at the target because CreateNew below throws if it already
            // exists.
            if (File.Exists(xmlFilePath)) File.Delete(xmlFilePath);

            const int BUFF_SIZE = 1024;
            using (var br = new BinaryReader(File.Open(dstFilePath, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                using (var bw = new BinaryWriter(File.Open(xmlFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.None)))
                {
                    int len = 0;
                    byte[] buffer = new byte[BUFF_SIZE];

                    while ((len = br.Read(buffer, 0, BUFF_SIZE)) != 0)
                    {
                        if (len > 0)
                        {
                            // Decode
                            byte[] encodedBuffer = new byte[len];
                            for (int nIndex = 0; nIndex < len; nIndex++)
                            {
                                byte byteData = buffer[nIndex];
                                // XOR with 29, then subtract 17 with the result masked to a byte,
                                // then XOR with 128: the reverse of the three steps in Encode.
                                byteData = (byte)(((byteData ^ 29) - 17 & 255 ^ 128));
                                encodedBuffer[nIndex] = byteData;
                            }
                            bw.Write(encodedBuffer);
                        }
                    }
                }
            }
        }
    }
}
