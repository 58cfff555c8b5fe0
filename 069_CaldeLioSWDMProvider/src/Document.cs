/*
 * Wraps one SolidWorks Document Manager document (SwDMDocument22) and exposes its summary info,
 * custom properties, external references, configurations, sheets, tables, views, previews and cut
 * lists through the library's own types and enums. A caller normally calls Open first. Open
 * fetches the document from DocumentManager.SWInstance and records a document type taken from the
 * file extension in myDocumentType, which later gates the part-only and drawing-only members.
 * Almost every member reaches the underlying document through the private swDocument property,
 * which runs checkDocument first. The configuration-manager wrapper is built lazily into myCfgMgr
 * and dropped again by Open and Close. Most public methods catch exceptions, log them, and return
 * a fallback such as null, an empty array, zero, -1 or a fail code instead of throwing.
 */
using System;
using CaldeLio.SWDMProvider.Enums;
using SolidWorks.Interop.swdocumentmgr;
using System.Collections.Generic;
using System.Linq;
using CaldeLio.SWDMProvider.Exceptions;
using System.IO;
using CaldeLio.SWDMProvider.Helpers;
namespace CaldeLio.SWDMProvider
{
    public class Document
    {
        /// <summary>
        /// One static logger shared by every Document instance, named after the declaring type,
        /// which is found by reflection on the current method.
        /// </summary>
        private static Logger myLogger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Owning application object; Open overwrites it with DocumentManager.Instance, and it is
        /// passed on to the lazily built ConfigurationManager.
        /// </summary>
        private Application myApp;
        /// <summary>
        /// Cached wrapper around the document's configuration manager; null means the next
        /// ConfigurationManager access rebuilds it.
        /// </summary>
        private ConfigurationManager myCfgMgr;
        /// <summary>
        /// The underlying Document Manager document. Most code reads it through the swDocument
        /// property; only GetPreviewForDrawing, IsInitialized and checkDocument read the field
        /// directly.
        /// </summary>
        private SwDMDocument22 swDocumentInner;
        /// <summary>
        /// Document kind decided from the file extension in Open, or set through the DocumentType
        /// setter. It is not read back from the document, and the internal constructor does not set
        /// it.
        /// </summary>
        private SwDmDocumentType myDocumentType;
        // Author
        public string Author
        {
            // The summary-info accessors have no exception handling of their own, so on a document
            // that was never opened the null from swDocument reaches the caller as a
            // NullReferenceException.
            get { return swDocument.Author; }
            set { swDocument.Author = value; }
        }
        // Comment
        public string Comments
        {
            get { return swDocument.Comments; }
            set { swDocument.Comments = value; }
        }
        // Keywords
        public string Keywords
        {
            get { return swDocument.Keywords; }
            set { swDocument.Keywords = value; }
        }
        public string FullName
        {
            // Path of the document as the Document Manager reports it; GetOriginalReferences
            // relies on it to reopen the same file by a relative path.
            get { return swDocument.FullName; }
        }
        // Subject
        public string Subject
        {
            get { return swDocument.Subject; }
            set { swDocument.Subject = value; }
        }
        // Title
        public string Title
        {
            get { return swDocument.Title; }
            set { swDocument.Title = value; }
        }
        // CreationDate
        public string CreationDate
        {
            // Returned as the string the Document Manager supplies; no parsing into a date type
            // happens here.
            get { return swDocument.CreationDate; }
        }
        // LastSavedDate
        public string LastSavedDate
        {
            get { return swDocument.LastSavedDate; }
        }
        // LastSavedBy
        public string LastSavedBy
        {
            get { return swDocument.LastSavedBy; }
        }
        // Application
        public Application Application
        {
            // Plain field access; Open replaces whatever was set here with
            // DocumentManager.Instance.
            get { return myApp; }
            set { myApp = value; }
        }
        /// <summary>
        /// Configuration manager of the document's configurations
        /// </summary>
        public ConfigurationManager ConfigurationManager
        {
            // Builds the wrapper on first use and wires it to this document, its application and
            // the underlying configuration manager. If the underlying manager is null, the wrapper
            // is discarded so a later access tries again. Any exception is logged, and null is
            // returned.
            get
            {
                ConfigurationManager result = null;
                try
                {
                    myLogger.Start();
                    // Building is skipped when a wrapper is already cached; a cached wrapper is
                    // reused until Open or Close clears myCfgMgr.
                    if (myCfgMgr == null
                        && swDocument != null)
                    {
                        myCfgMgr = new ConfigurationManager();
                        myCfgMgr.Application = myApp;
                        myCfgMgr.Document = this;
                        myCfgMgr.SwDMConfigurationMgr = swDocument.ConfigurationManager;
                    }
                    // This covers two cases: no wrapper was built because there is no document, or
                    // a wrapper was built around a null manager. Either way the caller gets null.
                    if (myCfgMgr == null
                        || myCfgMgr.SwDMConfigurationMgr == null)
                    {
                        myCfgMgr = null;
                    }
                    result = myCfgMgr;
                }
                catch (Exception ex)
                {
                    myLogger.Error(ex);
                }
                finally
                {
                    myLogger.End();
                }
                return result;
            }
        }
        /// <summary>
        /// Document type: Undefined , Part , Assembly or Drawing
        /// Use only after the document is opened!
        /// </summary>
        public DocumentType DocumentType
        {
            get
            {
                // Maps the stored Document Manager type to the library's DocumentType with
                // EnumToConverter. The value is meaningful only once Open or the setter has
                // assigned myDocumentType.
                return EnumToConverter<DocumentType>.Convert(myDocumentType);
            }
            set
            {
                // Lets a caller supply the type for a Document built with the internal
                // constructor, which never sets myDocumentType. Part-only and drawing-only members
                // depend on this value.
                myDocumentType = EnumToConverter<SwDmDocumentType>.Convert(value);
            }
        }
        /// <summary>
        /// SW Toolbox part type
        /// </summary>
        public ToolboxPartType ToolboxPart
        {
            get
            {
                // Reads the toolbox classification straight from the document and maps it to
                // ToolboxPartType; no exception handling surrounds it.
                return EnumToConverter<ToolboxPartType>.Convert(swDocument.ToolboxPart);
            }
        }
        /// <summary>
        /// SW Document (Internal use)
        /// </summary>
        private SwDMDocument22 swDocument
        {
            // Every access first runs checkDocument. That method catches its own "not initialized"
            // exception and only logs it, so this getter returns null rather than throwing when no
            // document is held.
            get
            {
                checkDocument();
                return swDocumentInner;
            }
            set
            {
                swDocumentInner = value;
            }
        }
        /// <summary>
        /// Creates an empty wrapper; call Open before using any member that touches the document.
        /// </summary>
        public Document()
        {
        }
        /// <summary>
        /// Wraps an already opened Document Manager document. The 'as' cast leaves the field null
        /// when doc is not an SwDMDocument22, and myDocumentType keeps its default value.
        /// </summary>
        internal Document(ISwDMDocument doc)
        {
            this.swDocument = doc as SwDMDocument22;
        }
        /// <summary>
        /// Opens a document.
        /// </summary>
        /// <param name="filePath">Path to the document.</param>
        /// <param name="allowReadOnly">If the document is already loaded and is read/write,
        ///  whether the document manager opens a new copy in read-only mode.</param>
        ///  <returns>DocumentOpenError</returns>
        public DocumentOpenError Open(string filePath, bool allowReadOnly)
        {
            // Starts at the fail code, so an exception thrown before GetDocument assigns the out
            // value still makes Open report failure.
            SwDmDocumentOpenError documentOpenError = SwDmDocumentOpenError.swDmDocumentOpenErrorFail;
            // Dropped up front so that the configuration manager of any previously opened document
            // is never returned for the new one.
            myCfgMgr = null;
            try
            {
                myLogger.Start($"filePath=\"{filePath}\", allowReadOnly=\"{allowReadOnly}\"");
                // An empty path throws here. The catch below logs the exception and Open then
                // returns the converted fail code.
                if (string.IsNullOrEmpty(filePath))
                {
                    throw new ArgumentException("'filePath' is incorrect");
                }
                myApp = DocumentManager.Instance;
                // The type passed to GetDocument comes from the extension only, so an unrecognized
                // extension is passed as swDmDocumentUnknown.
                swDocument = DocumentManager.SWInstance.GetDocument(
                    filePath,
                    getDocumentType(filePath),
                    allowReadOnly,
                    out documentOpenError) as SwDMDocument22;
                // Sometimes the API fails to report an error in such situation.
                // When you delete a figure and then open the document which just had been saved.
                if (documentOpenError == SwDmDocumentOpenError.swDmDocumentOpenErrorNone
                    && GetEnumVersion() == SolidWorksVersion.Unknown)
                {
                    // The finally block still runs on this early return, and myDocumentType is
                    // left unassigned in this case.
                    return DocumentOpenError.NonSW;
                }
                // Assigned whenever GetDocument returns without throwing and the NonSW branch is
                // not taken, including when documentOpenError holds an error code other than none.
                myDocumentType = getDocumentType(filePath);
            }
            catch (Exception ex)
            {
                myLogger.Error(ex);
            }
            finally
            {
                myLogger.End($"result={documentOpenError}");
            }
            // Maps the Document Manager error code to the library's DocumentOpenError through
            // EnumToConverter.
            return EnumToConverter<DocumentOpenError>.Convert(documentOpenError);
        }
        /// <summary>
        /// Saves a document.
        /// </summary>
        /// <returns>DocumentSaveError.</returns>
        public DocumentSaveError Save()
        {
            // Save reports the fail code when there is no document or when Save throws; otherwise
            // it returns the Document Manager's own result code, converted.
            SwDmDocumentSaveError documentSaveError = SwDmDocumentSaveError.swDmDocumentSaveErrorFail;
            try
            {
                myLogger.Start();
                if (swDocument != null)
                {
                    documentSaveError = swDocument.Save();
                }
            }
            catch (Exception ex)
            {
                myLogger.Error(ex);
            }
            finally
            {
                myLogger.End($"result={documentSaveError}");
            }
            return EnumToConverter<DocumentSaveError>.Convert(documentSaveError);
        }
        /// <summary>
        /// Saves a document using specified name.
        /// </summary>
        /// <returns>DocumentSaveError.</returns>
        public DocumentSaveError SaveAs(string saveName)
        {
            // Works like Save but writes to saveName; a null or empty name is passed through
            // unchanged to the Document Manager.
            SwDmDocumentSaveError documentSaveError = SwDmDocumentSaveError.swDmDocumentSaveErrorFail;
            try
            {
                myLogger.Start($"saveName=\"{saveName}\"");
                if (swDocument != null)
                {
                    documentSaveError = swDocument.SaveAs(saveName);
                }
            }
            catch (Exception ex)
            {
                myLogger.Error(ex);
            }
            finally
            {
                myLogger.End($"result={documentSaveError}");
            }
            return EnumToConverter<DocumentSaveError>.Convert(documentSaveError);
        }
        /// <summary>
        /// Closes a document.
        /// </summary>
        public void Close()
        {
            // Only closes the underlying document; swDocumentInner keeps its reference, so
            // IsInitialized still returns true after Close.
            if (swDocument != null)
            {
                swDocument.CloseDoc();
            }
            // Clears the cached configuration wrapper so it is not reused with a closed document.
            myCfgMgr = null;
        }
        /// <summary>
        /// Adds a custom property to the document.
        /// </summary>
        /// <param name="property">Property to add.</param>
        /// <returns></returns>
        public bool AddCustomProperty(CustomProperty property)
        {
            // A null property returns false at once, without reaching the logger.
            if (property == null)
            {
                return false;
            }
            bool result = false;
            SwDmCustomInfoType propertyType;
            string propertyValue;
            // The conversion runs outside the try block, so an exception from
            // ConvertFromProperties propagates to the caller instead of being logged.
            property.ConvertFromProperties(out propertyType, out propertyValue);
            try
            {
                myLogger.Start($"Name=\"{property.Name}\"" + $",Type=\"{property.Type}\"" + $"Value=\"{property.Value}\"");
                // Passes the name together with the converted type and string value. The boolean
                // the Document Manager returns becomes the result, and an exception yields false.
                result = swDocument.AddCustomProperty(property.Name, propertyType, propertyValue);
            }
            catch (Exception ex)
            {
                myLogger.Error(ex);
            }
            finally
            {
                myLogger.End();
            }
            return result;
        }
        /// <summary>
        /// Gets the document's external references.
        /// </summary>
        /// <param name="includeExtGeomRefs">
        ///     Sets whether external geometry references should be 
        ///     included in the retrieved external references list.
        /// </param>
        /// <returns>Array of references. Empty array if the document has no references
        ///  or the references were not retrieved.</returns>
        public ExternalReference[] GetExternalReferences(bool includeExtGeomRefs = true, SearchOption pSrcOption = null)
        {
            // Returns one entry per external reference. Each entry pairs the resolved path with
            // the path as stored in the file (taken from GetOriginalReferences), plus its status
            // and optional flag. An empty array comes back on error or when the document has no
            // references.
            string[] externalReferences = null;
            object oStatus, oOptional, oResolvedWith;
            try
            {
                myLogger.Start();
                // This exception is caught below and turned into an empty array; callers never see
                // it.
                if (swDocument == null)
                {
                    throw new NullReferenceException("Document.swDocument = null");
                }
                // With no search option given, a default one is created and filled from the
                // Document Manager settings through GetByDocumentManager.
                if (pSrcOption == null)
                {
                    pSrcOption = new SearchOption();
                    pSrcOption.GetByDocumentManager();
                }
                SwDMSearchOption swDMSearchOption = pSrcOption.SWDMSearchOption;
                // GetAllExternalReferences4 returns the paths, and it fills status, optional and
                // resolved-with data through the out parameters as parallel arrays.
                externalReferences = (string[])swDocument
                    .GetAllExternalReferences4(
                        swDMSearchOption,
                        out oStatus,
                        out oOptional,
                        out oResolvedWith);
            }
            catch (Exception ex)
            {
                myLogger.Error(ex);
                // Returning from inside catch still runs the finally block below, so logging start
                // and end stay paired.
                return new ExternalReference[0];
            }
            finally
            {
                myLogger.End();
            }
            // A document without references can yield null here; it is normalized to an empty
            // array.
            if (externalReferences == null)
            {
                return new ExternalReference[0];
            }
            // For parts, references that resolve to assemblies count as external geometry
            // references and can be filtered out. Other document types are never filtered.
            // status and optional are indexed in step with externalReferences, and the assembly
            // filter shortens all three together so position i keeps matching the same entry.
            int[] status = (int[])oStatus;
            bool[] optional = (bool[])oOptional;
            if (!includeExtGeomRefs && myDocumentType == SwDmDocumentType.swDmDocumentPart)
            {
                // Keeps the indices of entries whose extension is not an assembly extension. For
                // example, refs [a.sldprt, b.sldasm, c.sldprt] give keep = [0, 2], and the status
                // and optional arrays are cut to the same two positions.
                int[] keep = Enumerable.Range(0, externalReferences.Length)
                    .Where(k => getDocumentType(externalReferences[k]) != SwDmDocumentType.swDmDocumentAssembly)
                    .ToArray();
                externalReferences = keep.Select(k => externalReferences[k]).ToArray();
                status = keep.Select(k => status[k]).ToArray();
                optional = keep.Select(k => optional[k]).ToArray();
            }
            int refCount = externalReferences.Length;
            var resultList = new ExternalReference[refCount];
            // These are the paths as stored in the file, got by reopening the document through a
            // relative path; they are matched to resolved paths below by file name.
            string[] originalRefs = GetOriginalReferences();
            for (int i = 0; i < refCount; i++)
            {
                // Matching uses only the file name, case-insensitively, and the first hit wins.
                // Resolved "D:\work\BOLT.sldprt" matches stored "..\lib\bolt.SLDPRT". Two
                // references that share a file name in different folders both map to the same
                // stored path.
                string origRef = (from l in originalRefs
                                  where (Path.GetFileName(l)
                                  .Equals(Path.GetFileName(externalReferences[i]), StringComparison.OrdinalIgnoreCase))
                                  select l).FirstOrDefault();
                // When no stored path matches, the resolved path doubles as the original
                // reference.
                string actRef = origRef != null ? origRef : externalReferences[i];
                // The raw integer status is cast straight to ReferenceStatus, so the two enums
                // must share numeric values.
                resultList[i] = new ExternalReference(
                    externalReferences[i],
                    actRef,
                    (ReferenceStatus)status[i],
                    optional[i]);
            }
            return resultList;
        }

        /// <summary>
        /// Collapses entries that share a Reference string, keeping the first one seen. The
        /// dictionary uses its default ordinal, case-sensitive comparison, so paths differing only
        /// in letter case stay separate.
        /// </summary>
        public ExternalReference[] GetDistinctExternalReferences(bool includeExtGeomRefs = true, SearchOption pSrcOption = null)
        {
            var refs = GetExternalReferences(includeExtGeomRefs, pSrcOption);
            if (refs == null || refs.Length == 0)
            {
                return new ExternalReference[0];
            }
            var dict = new Dictionary<string, ExternalReference>();
            foreach (var extRef in refs)
            {
                if (!dict.ContainsKey(extRef.Reference))
                {
                    dict.Add(extRef.Reference, extRef);
                }
            }
            return (from x in dict
                    select x.Value).ToArray();
        }

        /// <summary>
        /// Gets all custom properties of the document.
        /// </summary>
        /// <returns>Array of properties. <b>null</b> if the document has no properties,
        /// empty array if there were errors while getting the properties.</returns>
        public CustomProperty[] GetCustomProperties()
        {
            // Returns null when the document has no property names, and an empty array when
            // reading the names fails. Otherwise it returns every property that could be read; a
            // single unreadable property is skipped and logged.
            string[] propertyNames;
            var result = new List<CustomProperty>();
            try
            {
                myLogger.Start();
                // A missing document makes this call throw a NullReferenceException, which the
                // outer catch turns into an empty array.
                propertyNames = swDocument.GetCustomPropertyNames();
                if (propertyNames == null || propertyNames.Length == 0)
                {
                    return null;
                }
                SwDmCustomInfoType propType;
                string ValOut;
                string resVal = null;
                for (int i = 0; i < propertyNames.Length; i++)
                {
                    // Each property is read in its own try block, so one bad value is logged and
                    // skipped while the rest are still collected.
                    try
                    {
                        // GetCustomPropertyValues returns one string and gives a second string
                        // plus the type through out parameters; ConvertToProperties receives all
                        // of them to build the wrapper.
                        resVal = swDocument.GetCustomPropertyValues(propertyNames[i], out propType, out ValOut);
                        var prop = new CustomProperty();
                        prop.ConvertToProperties(propertyNames[i], propType, resVal, ValOut);
                        result.Add(prop);
                    }
                    catch (Exception e)
                    {
                        myLogger.Error($"Property [{propertyNames[i]}] has wrong value : {resVal}", e);
                    }

                }
            }
            catch (Exception ex)
            {
                myLogger.Error(ex);
                return new CustomProperty[0];
            }
            finally
            {
                myLogger.End();
            }
            return result.ToArray();
        }
        /// <summary>
        /// Gets a custom property by name.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns>Property object or null if the property has not been retrieved</returns>
        public CustomProperty GetCustomProperty(string propertyName)
        {
            // Returns null for an empty name, for a missing document, or when the property cannot
            // be read or converted; every failure is logged.
            CustomProperty result;
            try
            {
                myLogger.Start();
                if (string.IsNullOrEmpty(propertyName))
                {
                    throw new ArgumentException("'propertyName' is incorrect");
                }
                SwDmCustomInfoType propType;
                string ValOut;
                string resVal = swDocument.GetCustomPropertyValues(propertyName, out propType, out ValOut);
                result = new CustomProperty();
                result.ConvertToProperties(propertyName, propType, resVal, ValOut);
            }
            catch (Exception ex)
            {
                myLogger.Error(ex);
                return null;
            }
            finally
            {
                myLogger.End();
            }
            return result;
        }
        /// <summary>
        /// Gets the names of all custom properties.
        /// </summary>
        /// <returns>Array of text or <b>null</b> if the properties were not retrieved</returns>
        public string[] GetCustomPropertyNames()
        {
            // Returns the raw name array, or null when there is no document or the call fails.
            string[] result = null;
            try
            {
                myLogger.Start();
                if (swDocument != null)
                {
                    result = swDocument.GetCustomPropertyNames();
                }
            }
            catch (Exception ex)
            {
                myLogger.Error(ex);
            }
            finally
            {
                // The extra diagnostics (runtime type name via Microsoft.VisualBasic TypeName, and
                // item count) are built only for a non-null result while debug logging is on.
                if (result != null
                    && myLogger.IsDebugEnabled)
                {
                    var count = 0;
                    string typeName = Microsoft.VisualBasic.Information.TypeName(result);
                    if (result.GetType().IsArray)
                    {
                        count = result.Length;
                    }
                    myLogger.End($"ReturnArrayTypeName=Variant/{typeName}\tReturnArrayItemsCount={count}");
                }
            }
            return result;
        }
        /// <summary>
        /// Sets the value of a custom property.
        /// </summary>
        /// <param name="property">Property to change</param>
        public void SetCustomProperty(CustomProperty property)
        {
            // Errors, including a null property or a missing document, are logged and swallowed;
            // the caller gets no indication of failure.
            try
            {
                myLogger.Start();
                var propNames = swDocument.GetCustomPropertyNames();
                // Only the name and StringValue are passed, so the property's Type plays no part
                // here, unlike in AddCustomProperty.
                swDocument.SetCustomProperty(property.Name, property.StringValue);
            }
            catch (Exception ex)
            {
                myLogger.Error(ex);
            }
            finally
            {
                myLogger.End();
            }
        }
        /// <summary>
        /// Deletes a document custom property.
        /// </summary>
        /// <param name="name"></param>
        public void DeleteCustomProperty(string name)
        {
            // An empty name or any failure from the Document Manager is logged and ignored;
            // nothing is reported back.
            try
            {
                myLogger.Start();
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentException("'name' is incorrect");
                }
                swDocument.DeleteCustomProperty(name);
            }
            catch (Exception ex)
            {
                myLogger.Error(ex);
            }
            finally
            {
                myLogger.End();
            }
        }

        /// <summary>
        /// Gets the number of custom properties for a document.
        /// </summary>
        /// <returns>Number of custom properties, 0 if an error occurs.</returns>
        public int GetCustomPropertyCount()
        {
            // Yields 0 both for a document with no custom properties and for a missing document or
            // an error, so 0 does not tell these cases apart.
            int result = 0;
            try
            {
                if (swDocument != null)
                {
                    result = swDocument.GetCustomPropertyCount();
                }
            }
            catch (Exception ex)
            {
                myLogger.Error(ex);
            }
            finally
            {
                myLogger.End("CustomPropertyCount=" + result.ToString());
            }
            return result;
        }
        /// <summary>
        /// Gets the document version.
        /// </summary>
        /// <returns>Document version.</returns>
        public int GetVersion()
        {
            // Raw version number from the file, 0 when there is no document or the call fails;
            // GetEnumVersion maps this number to SolidWorksVersion.
            int result = 0;
            try
            {
                myLogger.Start();
                if (swDocument != null)
                {
                    result = swDocument.GetVersion();
                }
            }
            catch (Exception ex)
            {
                myLogger.Error(ex);
            }
            finally
            {
                myLogger.End("Version=" + result.ToString());
            }
            return result;
        }

        /// <summary>
        /// Maps the raw file version through Utilities.GetVersion. Any failure gives Unknown, and
        /// Open uses an Unknown result to report NonSW even when the Document Manager reported no
        /// error.
        /// </summary>
        public SolidWorksVersion GetEnumVersion()
        {
            // Result
            SolidWorksVersion result = SolidWorksVersion.Unknown;
            try
            {
                myLogger.Start();
                if (swDocument == null)
                {
                    // Returning inside try still runs the finally block, so the logged version
                    // reads Unknown.
                    return result;
                }
                result = Utilities.GetVersion(swDocument.GetVersion());
            }
            catch (Exception Ex)
            {
                result = SolidWorksVersion.Unknown;
                myLogger.Error(Ex);
            }
            finally
            {
                myLogger.End("Version=" + result.ToString());
            }
            return result;
        }
        /// <summary>
        /// Returns null when the document yields no views, an empty array on error, and otherwise
        /// one View per element that is an ISwDMView; other elements are dropped.
        /// </summary>
        public View[] GetViews()
        {
            object result = null;
            View[] ret = null;
            try
            {
                myLogger.Start();
                // A result that is not an object array makes this cast throw; the catch then
                // returns an empty array.
                result = (object[])GetSWViews();
                if (result != null)
                {
                    var views = new List<ISwDMView>(((object[])result).Length);
                    for (int i = 0; i < ((object[])result).Length; i++)
                    {
                        var view = ((object[])result)[i] as ISwDMView;
                        if (view != null)
                        {
                            views.Add(view);
                        }
                    }
                    ret = (from x in views
                           select new View(x)).ToArray();
                }
            }
            catch (Exception ex)
            {
                myLogger.Error(ex);
                return new View[0];
            }
            finally
            {
                myLogger.End();
            }
            return ret;
        }

        /// <summary>
        /// Replaces the path of the original reference file in this document with the path to 
        /// the replacement reference file specified.
        /// </summary>
        /// <param name="originalReference">Path of the original reference file.</param>
        /// <param name="replacementReference">Path of the replacement reference file.</param>
        /// <returns>Error code of the replace operation: success or error type</returns>
        public ReplaceReferenceError ReplaceReference(string originalReference, string replacementReference)
        {
            // Blank arguments are rejected before any logging or document access.
            if (string.IsNullOrEmpty(originalReference) || string.IsNullOrEmpty(replacementReference))
            {
                return ReplaceReferenceError.ParameterIsEmpty;
            }
            try
            {
                myLogger.Start($"OriginalReference=\"{originalReference}\"\t"
                    + $"ReplacementReference=\"{replacementReference}\"");
                if (swDocument == null)
                {
                    return ReplaceReferenceError.DocumentIsNull;
                }
                ExternalReference[] references = GetExternalReferences();
                // The original path is compared with the resolved reference paths, not with the
                // stored originals, after upper-casing both sides. For example,
                // "c:\parts\bolt.sldprt" matches "C:\Parts\BOLT.SLDPRT", but a stored relative
                // path such as "..\bolt.sldprt" does not.
                string path = originalReference.ToUpper();
                // GetExternalReferences is called with its defaults, so geometry references are
                // included and a default search option is used.
                if (!references.Select(x => x.Reference.ToUpper()).Contains(path))
                {
                    return ReplaceReferenceError.OriginalReferenceNotFound;
                }
                swDocument.ReplaceReference(originalReference, replacementReference);
                // None is reported as soon as ReplaceReference returns without throwing.
                return ReplaceReferenceError.None;
            }
            catch (Exception Ex)
            {
                myLogger.Error(Ex);
                return ReplaceReferenceError.UnknownError;
            }
            finally
            {
                myLogger.End();
            }
        }
        /// <summary>
        /// A missing document makes the call throw, and the catch returns an empty array; a null
        /// result from the Document Manager is returned unchanged.
        /// </summary>
        public string[] GetSheetNames()
        {
            string[] result = null;
            try
            {
                myLogger.Start();
                result = swDocument.GetSheetNames();
            }
            catch (Exception Ex)
            {
                myLogger.Error(Ex);
                return new string[0];
            }
            finally
            {
                myLogger.End();
            }
            return result;
        }
        /// <summary>
        /// Gets the sheet properties.
        /// </summary>
        /// <param name="sheetName">Sheet name.</param> 
        /// <returns>SheetProperties object or <b>null</b> if an error occured.</returns>
        public SheetProperties GetSheetProperties(string sheetName)
        {
            // Returns null for an empty sheet name, for a sheet without properties, or on any
            // error; each of these cases is logged.
            object propsObj;
            SheetProperties result = null;
            try
            {
                myLogger.Start();
                if (string.IsNullOrEmpty(sheetName))
                {
                    throw new System.ArgumentException("'sheetName' is incorrect");
                }
                swDocument.GetSheetProperties(sheetName, out propsObj);
                if (propsObj == null)
                {
                    throw new DocumentException("No properties found for 'sheetName'");
                }
                result = new SheetProperties();
                // The out value must be a double array; any other type makes the cast throw, which
                // is logged, and null is returned.
                result.ConvertToProperties((double[])propsObj);
            }
            catch (Exception Ex)
            {
                myLogger.Error(Ex);
            }
            finally
            {
                myLogger.End();
            }
            return result;
        }
        /// <summary>
        /// Reads the name straight from the document's own configuration manager, bypassing the
        /// cached ConfigurationManager wrapper; null on error.
        /// </summary>
        public string GetActiveConfigurationName()
        {
            string result = null;
            try
            {
                myLogger.Start();
                result = swDocument.ConfigurationManager.GetActiveConfigurationName();
            }
            catch (Exception Ex)
            {
                myLogger.Error(Ex);
            }
            finally
            {
                myLogger.End();
            }
            return result;
        }
        /// <summary>
        /// Like the other array getters, this returns an empty array on error and passes a null
        /// result through as is.
        /// </summary>
        public string[] GetConfigurationNames()
        {
            string[] result = null;
            try
            {
                myLogger.Start();
                result = swDocument.ConfigurationManager.GetConfigurationNames();
            }
            catch (Exception Ex)
            {
                myLogger.Error(Ex);
                return new string[0];
            }
            finally
            {
                myLogger.End();
            }
            return result;
        }
        /// <summary>
        /// Needs two calls: one for the active name and one for the configuration with that name.
        /// An exception gives null, but a null configuration from the lookup still gets wrapped in
        /// a new Configuration object.
        /// </summary>
        public Configuration GetActiveConfiguration()
        {
            string activeConfigName;
            SwDMConfiguration swConf;
            try
            {
                myLogger.Start();
                activeConfigName = swDocument.ConfigurationManager.GetActiveConfigurationName();
                swConf = swDocument.ConfigurationManager
                    .GetConfigurationByName(activeConfigName);
            }
            catch (Exception Ex)
            {
                myLogger.Error(Ex);
                return null;
            }
            finally
            {
                myLogger.End();
            }
            return new Configuration(swConf);
        }
        /// <summary>
        /// Looks the configuration up by name. An exception gives null, while a name that finds
        /// nothing still returns a Configuration that wraps null.
        /// </summary>
        public Configuration GetConfiguration(string configurationName)
        {
            SwDMConfiguration swConf;
            try
            {
                myLogger.Start();
                swConf = swDocument.ConfigurationManager.GetConfigurationByName(configurationName);
            }
            catch (Exception Ex)
            {
                myLogger.Error(Ex);
                return null;
            }
            finally
            {
                myLogger.End();
            }
            return new Configuration(swConf);
        }
        /// <summary>
        /// Drawings get the active sheet's PNG bytes; every other type gets the active
        /// configuration's preview, so the choice depends on myDocumentType as set by Open.
        /// </summary>
        public byte[] GetPreview()
        {
            if (myDocumentType == SwDmDocumentType.swDmDocumentDrawing)
            {
                return GetPreviewForDrawing();
            }
            return GetActiveConfiguration().GetPreview();
        }
        /// <summary>
        /// Returns null for a document that is not a part with a cut list, when reading fails, or
        /// when no items come back. Otherwise it returns the flattened items of the document's own
        /// cut list.
        /// </summary>
        public IList<CutListItem> GetDefaultCutList()
        {
            if (!IsStructuralElement())
            {
                return null;
            };
            object[] items = null;
            try
            {
                // GetCutListItems2 is called again here after IsStructuralElement already called
                // it once.
                items = swDocument.GetCutListItems2() as object[];
            }
            catch
            {
                return null;
            }
            if (items == null)
            {
                return null;
            }
            // Elements that are not ISwDMCutListItem2 become null in the cast and are skipped by
            // GetCutListItems.
            return GetCutListItems(items.Select(l => l as ISwDMCutListItem2));
        }

        /// <summary>
        /// Works like GetDefaultCutList but for a named configuration. Unless the name matches the
        /// active configuration, the items are read from that configuration itself, which must cast
        /// to SwDMConfiguration16.
        /// </summary>
        public IList<CutListItem> GetConfigSpecificCutList(string configurationName)
        {
            if (!IsStructuralElement())
            {
                return null;
            }
            object[] items = null;
            try
            {
                // Compared case-insensitively, so "Default" and "DEFAULT" both take the
                // document-level cut list path.
                if (string.Equals(GetActiveConfigurationName(), configurationName, StringComparison.OrdinalIgnoreCase))
                {
                    return GetDefaultCutList();
                }
                SwDMConfiguration16 config = swDocument.ConfigurationManager.GetConfigurationByName(configurationName) as SwDMConfiguration16;
                // An unknown name or a configuration that is not SwDMConfiguration16 leaves config
                // null, so items stay null and the method returns null.
                items = config?.GetCutListItems() as object[];
            }
            catch
            {
                return null;
            }
            if (items == null)
            {
                return null;
            }
            return GetCutListItems(items.Select(l => l as ISwDMCutListItem2));
        }

        /// <summary>
        /// Tells whether the part has a cut-list. If the cut-list exists then
        /// the document is an structural element.
        /// </summary>
        /// <returns>if the part has a cut-list.</returns>
        public bool IsStructuralElement()
        {
            // Only parts can count as structural elements; every other document type returns false
            // without touching the document.
            if (myDocumentType != SwDmDocumentType.swDmDocumentPart)
            {
                return false;
            }
            object[] cutListItems = null;
            try
            {
                cutListItems = swDocument.GetCutListItems2() as object[];
            }
            catch
            {
                return false;
            }
            if (cutListItems == null)
            {
                return false;
            }
            // At least one cut list item is needed; an empty array, a null result or an exception
            // all give false.
            return cutListItems.Length > 0;
        }
        /// <summary>
        /// Works only when myDocumentType marks a drawing. It finds the sheet whose Name equals the
        /// active sheet name and returns that sheet's PNG bitmap bytes; most failures give an empty
        /// array.
        /// </summary>
        public byte[] GetPreviewForDrawing()
        {
            if (myDocumentType != SwDmDocumentType.swDmDocumentDrawing)
            {
                return new byte[0];
            }
            SwDmPreviewError error = SwDmPreviewError.swDmPreviewErrorNone;
            byte[] result = null;
            try
            {
                myLogger.Start($"swDocumentInner is null =\"" + (swDocumentInner == null) + "\"");
                // Reads the field directly, bypassing checkDocument, so a missing document just
                // gives null sheets and an empty array.
                object[] sheets = swDocumentInner?.GetSheets() as object[];
                if (sheets == null || sheets.Length == 0)
                {
                    return new byte[0];
                }
                string activeSheet = swDocumentInner.GetActiveSheetName();
                if (string.IsNullOrEmpty(activeSheet))
                {
                    return new byte[0];
                }
                // The name match is exact and case-sensitive. Two sheets with the active name make
                // SingleOrDefault throw, and the catch then returns an empty array.
                ISwDMSheet2 sheet = (from x in sheets.OfType<ISwDMSheet2>()
                                     where x.Name == activeSheet
                                     select x).SingleOrDefault();
                // When no sheet matches, result stays null and error stays None, so null rather
                // than an empty array is returned.
                result = sheet?.GetPreviewPNGBitmapBytes(out error) as byte[];
                if (error != SwDmPreviewError.swDmPreviewErrorNone)
                {
                    return new byte[0];
                }
            }
            catch (Exception ex)
            {
                myLogger.Error(ex);
                return new byte[0];
            }
            finally
            {
                myLogger.End();
            }
            return result;
        }
        /// <summary>
        /// Wraps the named table in a Table object; returns null when there is no document, no such
        /// table, or an error.
        /// </summary>
        public Table GetTable(string NameIn)
        {
            try
            {
                myLogger.Start();
                if (swDocument != null)
                {
                    SwDMTable pTable = swDocument.GetTable(NameIn);
                    if (pTable != null)
                    {
                        return new CaldeLio.SWDMProvider.Table()
                        {
                            SwDMTable = pTable
                        };

                    }
                }
            }
            catch (Exception Ex)
            {
                myLogger.Error(Ex);
            }
            finally
            {
                myLogger.End();
            }
            return null;
        }
        /// <summary>
        /// Enumerates all tables of specified type and returns their names.
        /// </summary>
        /// <param name="tableType">Table type is one of the following:
        ///     1. TableTypeBOM: 1 BOM.
        ///     2. TableTypeBOMHidden: 2 Hidden BOM.
        ///     3. TableTypeRevision: 3 Revision table.
        ///     4. TableTypeUnsupported: 0 Table types are not supported (or unknown).
        /// </param>
        /// <returns>Array of table names</returns>
        public string[] GetTableNames(TableType tableType)
        {
            try
            {
                myLogger.Start();
                if (swDocument != null)
                {
                    SwDmTableType TableTypeIn = SwDmTableType.swDmTableTypeUnsupported;
                    // Maps each library table type to its Document Manager counterpart; any value
                    // not listed keeps swDmTableTypeUnsupported.
                    switch (tableType)
                    {
                        case TableType.TableTypeBOM:
                            TableTypeIn = SwDmTableType.swDmTableTypeBOM;
                            break;
                        case TableType.TableTypeBOMHidden:
                            TableTypeIn = SwDmTableType.swDmTableTypeBOMHidden;
                            break;
                        case TableType.TableTypeRevision:
                            TableTypeIn = SwDmTableType.swDmTableTypeRevision;
                            break;
                        case TableType.TableTypeUnsupported:
                            TableTypeIn = SwDmTableType.swDmTableTypeUnsupported;
                            break;
                    }
                    string[] strTableNames = swDocument.GetTableNames(TableTypeIn);
                    // A null from the Document Manager falls through to the empty array returned
                    // at the end.
                    if (strTableNames != null)
                    {
                        return strTableNames;
                    }
                }
            }
            catch (Exception Ex)
            {
                myLogger.Error(Ex);
            }
            finally
            {
                myLogger.End();
            }
            return new string[0];
        }
        /// <summary>
        /// Gets all references that have been changed (moved or renamed) since the last time the document was loaded.
        /// </summary>
        /// <returns>
        /// Array of ChangedReference objects, or
        /// empty array if the document has no changed references or an error occurs.
        /// Each object provides original reference (old one) and new reference.
        /// </returns>
        public ChangedReference[] GetChangedReferences()
        {
            // Pairs old and new paths by index from two parallel arrays, and the old-path array
            // fixes the length. When the new-path array is shorter, the indexing throws and the
            // catch leads to an empty array.
            try
            {
                myLogger.Start();
                if (swDocument != null)
                {
                    object vOldref;
                    object vNewref;
                    swDocument.GetChangedReferences(out vOldref, out vNewref);
                    // The arrays come back as untyped objects; either one being null or not a
                    // string array gives an empty result.
                    if (vOldref == null || vNewref == null)
                    {
                        return new ChangedReference[0];
                    }
                    string[] origList = vOldref as string[];
                    string[] repList = vNewref as string[];
                    if (origList == null || repList == null)
                    {
                        return new ChangedReference[0];
                    }
                    var result = new ChangedReference[origList.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        result[i] = new ChangedReference();
                        result[i].OriginalReference = origList[i];
                        result[i].NewReference = repList[i];
                    }
                    return result;
                }
            }
            catch (Exception Ex)
            {
                myLogger.Error(Ex);
            }
            finally
            {
                myLogger.End();
            }
            return new ChangedReference[0];
        }
        /// <summary>
        /// Gets the number of sheets for a drawing.
        /// </summary>
        /// <returns>Sheet count.</returns>
        public int GetSheetCount()
        {
            // Yields -1 on any exception, including a missing document, so a real count of zero
            // can still be told apart from a failure.
            int result = -1;
            try
            {
                result = swDocument.GetSheetCount();
            }
            catch
            {
                return -1;
            }
            return result;
        }

        /// <summary>
        /// Gets the drawing sheet format path name for a specific drawing sheet.
        /// </summary>
        /// <param name="sheetName">Name of the sheet.</param>
        /// <param name="formatPath">Drawing sheet format path name.</param>
        /// <returns>Result</returns>
        public SheetFormatPathResult GetSheetFormatPath(string sheetName, out string formatPath)
        {
            // Only drawings have sheet formats. For other types, formatPath is set to null and
            // NotDefined is returned without calling the Document Manager.
            SheetFormatPathResult result = SheetFormatPathResult.NotDefined;
            if (myDocumentType != SwDmDocumentType.swDmDocumentDrawing)
            {
                formatPath = null;
                return result;
            }
            try
            {
                // The integer result is cast straight to SheetFormatPathResult, so the two enums
                // must share numeric values.
                result = (SheetFormatPathResult)swDocument.GetSheetFormatPath(sheetName, out formatPath);
            }
            catch
            {
                formatPath = null;
                return SheetFormatPathResult.NotDefined;
            }
            return result;
        }

        /// <summary>
        /// Gets all files which use the specified data file as an external reference. 
        /// The list of referring files are returned in an array of strings. 
        /// For example, get the list of documents that refer to an
        /// in-context part.
        /// </summary>
        /// <param name="searchOption">The <see cref="SearchOption"/> object. Must not be <b>null</b>.</param>
        public string[] WhereUsed(SearchOption searchOption)
        {
            // This check sits outside the try block, so a null option reaches the caller as an
            // exception, unlike failures further down, which yield an empty array.
            if (searchOption == null || searchOption.SWDMSearchOption == null)
            {
                throw new NullReferenceException("searchOption");
            }
            try
            {
                myLogger.Start();
                if (swDocument != null)
                {
                    string[] whereUsed = swDocument.WhereUsed(searchOption.SWDMSearchOption);
                    if (whereUsed != null)
                    {
                        return whereUsed;
                    }
                }
            }
            catch (Exception Ex)
            {
                myLogger.Error(Ex);
            }
            finally
            {
                myLogger.End();
            }
            return new string[0];
        }

        /// <summary>
        /// Gets the number of external references inside a file that refer to other files. 
        /// In other words, it tells the number of references to other parts that are 
        /// in the geometry definitions of this file.
        /// </summary>
        /// <param name="externalReferenceOption">ExternalReferenceOption.</param>
        public int GetExternalFeatureReferences(ExternalReferenceOption externalReferenceOption)
        {
            // checkDocument runs once here and again through each swDocument access; it only logs
            // and never stops the call.
            checkDocument();
            int result = 0;
            try
            {
                myLogger.Start();
                if (externalReferenceOption == null)
                {
                    throw new ArgumentNullException("externalReferenceOption");
                }
                // A null option is rejected inside the try block, so it is logged and the method
                // returns 0, the same as for a document with no feature references.
                result = swDocument.GetExternalFeatureReferences2(externalReferenceOption.SwDMExternalReferenceOption);
            }
            catch (Exception Ex)
            {
                myLogger.Error(Ex);
            }
            finally
            {
                myLogger.End();
            }
            return result;
        }
        /// <summary>
        /// Fetches the raw views object for GetViews. When debug logging is on, the end log records
        /// the runtime type name and the element count.
        /// </summary>
        private object GetSWViews()
        {
            object result = null;
            try
            {
                myLogger.Start();
                if (swDocument != null)
                {
                    result = swDocument.GetViews();
                }
            }
            catch (Exception Ex)
            {
                myLogger.Error(Ex);
            }
            finally
            {
                if (result != null
                    && myLogger.IsDebugEnabled)
                {
                    var count = 0;
                    string typeName = Microsoft.VisualBasic.Information.TypeName(result);
                    if (result.GetType().IsArray)
                    {
                        // The count is taken through the Array base type because the result is
                        // typed as object.
                        count = ((Array)result).Length;
                    }
                    myLogger.End($"ReturnArrayTypeName=Variant/{typeName}\tReturnArrayItemsCount={count}");
                }
                else
                {
                    myLogger.End();
                }
            }
            return result;
        }
        /// <summary>
        /// Classifies a path by extension alone, case-insensitively. For example, "Frame.SldAsm"
        /// becomes Assembly, "plate.PRT" becomes Part, and a path with no extension gives an empty
        /// string and Unknown.
        /// </summary>
        private static SwDmDocumentType getDocumentType(string filePath)
        {
            switch (Path.GetExtension(filePath).ToUpper())
            {
                case ".SLDPRT":
                case ".PRT":
                    return SwDmDocumentType.swDmDocumentPart;
                case ".SLDASM":
                case ".ASM":
                    return SwDmDocumentType.swDmDocumentAssembly;
                case ".SLDDRW":
                case ".DRW":
                    return SwDmDocumentType.swDmDocumentDrawing;
                default:
                    return SwDmDocumentType.swDmDocumentUnknown;
            }
        }
        /// <summary>
        /// Reads the field directly, so it reports true even after Close and never triggers the
        /// logging that checkDocument does.
        /// </summary>
        public bool IsInitialized
        {
            get { return swDocumentInner != null; }
        }
        /// <summary>
        /// Throws and catches its own DocumentException when no document is held, so the only
        /// effect is an error entry in the log; callers continue with a null document.
        /// </summary>
        private void checkDocument()
        {
            try
            {
                myLogger.Start();
                if (swDocumentInner == null)
                {
                    throw new DocumentException("'swDocument' is not initialized");
                }
            }
            catch (Exception Ex)
            {
                myLogger.Error(Ex);
            }
            finally
            {
                myLogger.End();
            }
        }
        /// <summary>
        /// Gets original document references directly from the document.
        /// </summary>
        /// <returns>List of original references</returns>
        private string[] GetOriginalReferences()
        {
            // Reopens the same file read-only through a ".\name" path with the file's folder as
            // the working directory, so the references come back in the form they were stored. It
            // then makes each path absolute or relative to match how the document itself was
            // opened. Returns an empty array on failure.
            try
            {
                myLogger.Start();
                if (swDocument != null)
                {
                    // Full name of the current file in any case
                    var fullName = swDocument.FullName;
                    string fileName = Path.GetFileName(fullName);
                    string pathOfOriginal;

                    // Current working directory
                    string currDir = Directory.GetCurrentDirectory();
                    // The trailing separator makes Uri treat currDir as a folder in
                    // MakeRelativePath; without it, the last folder name would be dropped as if it
                    // were a file name.
                    if (!currDir.EndsWith("\\"))
                    {
                        currDir += "\\";
                    }

                    // If the path is absolute then save it to return absolute external references
                    // if not then to make then relative.
                    bool isFullName = Path.IsPathRooted(fullName);
                    // Get path to this file but in the HOST format:
                    //     «C:\Folder\FileName.ext» for Windows,
                    //     «folder/filename.ext» for Linux.
                    fullName = Path.GetFullPath(fullName);
                    // The folder of the current file becomes the base both for the reopen and for
                    // turning relative references into absolute ones.
                    pathOfOriginal = Path.GetDirectoryName(fullName);
                    // Set default folder = the folder of the current file
                    Directory.SetCurrentDirectory(pathOfOriginal);

                    // Open the document by a relative path to get relative external references.
                    string openedRef = string.Format(".\\{0}", fileName);

                    // Now getting the external references
                    SwDmDocumentOpenError nRetValue;
                    // Opened read-only as a second copy, so the document held by this wrapper is
                    // left as it is.
                    SwDMDocument14 document =
                        DocumentManager.SWInstance.GetDocument(openedRef, getDocumentType(fullName), true, out nRetValue)
                            as SwDMDocument14;
                    // The working directory is restored before returning, so a failed reopen does
                    // not leave the process in the file's folder.
                    if (nRetValue != SwDmDocumentOpenError.swDmDocumentOpenErrorNone)
                    {
                        Directory.SetCurrentDirectory(currDir);
                        return new string[0];
                    }
                    object SwExternalStatusList, SwExternalOptionalList, swResolvedWithList;
                    // A null search option is passed on purpose here, unlike the configured option
                    // used in GetExternalReferences.
                    SwDMSearchOption SwDMSearchOpt = null;
                    // Safe to get the references restore the default folder.
                    Directory.SetCurrentDirectory(currDir);
                    string[] references =
                        (string[])document.GetAllExternalReferences4(
                            SwDMSearchOpt, out SwExternalStatusList, out SwExternalOptionalList, out swResolvedWithList);
                    // Make references with absolute path absolute again (if it is required) if not then relative ones.
                    for (int i = 0; i < references.Length; i++)
                    {
                        // Example: the document opened as "C:\Jobs\A\frame.sldasm" stores
                        // "..\lib\bolt.sldprt". Combining gives "C:\Jobs\A\..\lib\bolt.sldprt",
                        // and Uri plus GetFullPath collapse this to "C:\Jobs\lib\bolt.sldprt".
                        if (isFullName && !Path.IsPathRooted(references[i]))
                        {
                            references[i] =
                                Path.GetFullPath(new Uri(Path.Combine(pathOfOriginal, references[i])).LocalPath);
                        }
                        else if (!isFullName && Path.IsPathRooted(references[i]))
                        {
                            // Made relative to the restored working directory. For example, with
                            // currDir "C:\Jobs\", the path "C:\Jobs\lib\bolt.sldprt" becomes
                            // "lib\bolt.sldprt".
                            references[i] = MakeRelativePath(currDir, references[i]);
                        }
                    }
                    // The temporary read-only copy is closed once its references have been read.
                    document.CloseDoc();
                    return references;
                }
            }
            catch (Exception Ex)
            {
                myLogger.Error(Ex);
            }
            finally
            {
                myLogger.End();
            }
            return new string[0];
        }
        /// <summary>
        /// Returns the specified path string as a path
        /// relative to the specified directory path.
        /// </summary>
        /// <param name="fromPath">Directory in which the path is computed.</param>
        /// <param name="toPath">Path to be transformed to the relative one.</param>
        private static string MakeRelativePath(string fromPath, string toPath)
        {
            // Empty strings are rejected with ArgumentNullException as well, not only null.
            if (string.IsNullOrEmpty(fromPath))
            {
                throw new ArgumentNullException("fromPath");
            }
            if (string.IsNullOrEmpty(toPath))
            {
                throw new ArgumentNullException("toPath");
            }
            // Both paths must be absolute; a relative string makes the Uri constructor throw
            // UriFormatException.
            Uri fromUri = new Uri(fromPath);
            Uri toUri = new Uri(toPath);
            // Paths with different schemes, such as a file path and a web address, cannot be made
            // relative to each other, so the target comes back unchanged.
            if (fromUri.Scheme != toUri.Scheme)
            {
                // different scheme, not going to work
                return toPath;
            }
            // MakeRelativeUri escapes characters and uses forward slashes. For example, "C:\Jobs\"
            // to "C:\Jobs\lib\my part.sldprt" gives "lib/my%20part.sldprt", and unescaping then
            // gives "lib/my part.sldprt".
            string relativePath = Uri.UnescapeDataString(fromUri.MakeRelativeUri(toUri).ToString());
            if (toUri.Scheme.Equals("file", StringComparison.InvariantCultureIgnoreCase))
            {
                // use platform specific separator
                relativePath = relativePath.Replace(
                    Path.AltDirectorySeparatorChar,
                    Path.DirectorySeparatorChar);
            }
            return relativePath;
        }
        /// <summary>
        /// Converts Document Manager cut list items into CutListItem objects, one per non-null
        /// input item, in input order, each carrying its readable custom properties.
        /// </summary>
        private static IList<CutListItem> GetCutListItems(IEnumerable<ISwDMCutListItem2> swDMCutListItems)
        {
            var result = new List<CutListItem>();
            foreach (ISwDMCutListItem2 swCutListItem in swDMCutListItems)
            {
                if (swCutListItem == null)
                {
                    continue;
                }
                string childCutListFolderName = swCutListItem.ChildFolderName;
                bool isSubFolder = swCutListItem.IsSubFolder;
                string name = swCutListItem.Name;
                int quantity = swCutListItem.Quantity;
                var cutListItem = new CutListItem(childCutListFolderName, isSubFolder, name, quantity);
                result.Add(cutListItem);
                // A null list of property names counts as an empty one, so items without
                // properties still appear in the result.
                foreach (object swCutListItemPropNameObj in (object[])(swCutListItem.GetCustomPropertyNames() ?? new object[0]))
                {
                    // Each property is read in its own try block. A name that is not a string, or
                    // a value that fails to read or convert, is silently skipped while the other
                    // properties are kept.
                    try
                    {
                        SwDmCustomInfoType type;
                        string swValout;
                        string swCutListPropName = (string)swCutListItemPropNameObj;
                        // GetCustomPropertyValue2 returns one string and gives a second string
                        // plus the type through out parameters; ConvertToProperties receives all
                        // of them, as in GetCustomProperties.
                        string valueResolved = swCutListItem.GetCustomPropertyValue2(swCutListPropName, out type, out swValout);
                        var prop = new CustomProperty();
                        prop.ConvertToProperties(swCutListPropName, type, valueResolved, swValout);
                        cutListItem.Properties.Add(prop);
                    }
                    catch
                    {
                    }
                }
            }
            return result;
        }
    }
}
