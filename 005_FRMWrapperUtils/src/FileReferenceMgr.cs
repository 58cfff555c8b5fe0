using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace FRMWrapperUtils
{
    using Autodesk.Common.Exceptions;
    using FRMWrapperUtils.Contracts;
    using FRMWrapperUtils.XmlHelpers;
    using InventorFileReferenceManager;
    using FileDescriptor = InventorFileReferenceManager.FileDescriptor;

    /// <summary>
    /// Wraps one open document at a time and a lazily created reference manager; caches the
    /// document's references by lower-cased last saved location.
    /// </summary>
    internal sealed class FileReferenceMgr : IFileReferenceMgr, IDisposable
    {
        private FileReferenceManager m_ReferenceMgr;
        private Document m_openDoc;
        /// <summary>
        /// Never assigned, so it keeps the default 0; a saved version of 0 is read as "cannot
        /// open".
        /// </summary>
        private readonly long INVALID_FILEVERSION;
        /// <summary>
        /// Null until first requested after a document opens; OpenDoc resets it so a new document's
        /// references are read again.
        /// </summary>
        private Dictionary<string, IReferenceFileCacheEntry> m_rfCache;

        #region Constructor
        public FileReferenceMgr()
        {

        }

        /// <summary>
        /// The finalizer passes false, so the reference manager and open document are released only
        /// through Dispose().
        /// </summary>
        ~FileReferenceMgr()
        {
            // Called when garbage collected the object but Dispose() not called
            Dispose(false);
        }

        #endregion

        #region IDisposable Members
  
        // Dispose() calls Dispose(true)

        public void Dispose()
        {
            Dispose(true);
            // Take object off the finalization queue
            // to prevent finalization code from executing a second time.  
            GC.SuppressFinalize(this);
        }

        // Pattern: if 'disposing' == true then this method was called by the
        // user code and this method disposes the unmanaged AND managed resources
        private void Dispose(bool disposing)
        {
            // Owned objects are released only on the disposing path, never from the finalizer.
            if (disposing)
            {
                // Dispose of any owned resources 
                ReleaseServer();        
            }
        }

        #endregion
  
        /// <summary>
        /// Creates the reference manager on first use; it stays alive until ReleaseServer disposes
        /// it.
        /// </summary>
        private FileReferenceManager ReferenceManager
        {
            get
            {
                if (m_ReferenceMgr != null)
                    return m_ReferenceMgr;

                //internal creation of the file reference manager
                m_ReferenceMgr = new FileReferenceManager();

                return m_ReferenceMgr;
            }
        }

        /// <summary>
        /// The document is closed before the manager is disposed, because closing goes through the
        /// manager.
        /// </summary>
        private void ReleaseServer()
        {
            if (m_openDoc != null)
                CloseDoc();
            
            if (m_ReferenceMgr != null)
            {
                m_ReferenceMgr.Dispose();
                m_ReferenceMgr = null;
            }
        }

        private Document Doc { get { return m_openDoc; } }

        public string DatabaseRevisionId
        {
            get
            {
                if (m_openDoc != null)
                    return m_openDoc.GetDatabaseRevisionId();
                return string.Empty;
            }
        }

        public string Workspace
        {
            get
            {
                return ReferenceManager.GetWorkspace();
            }
        }

        public string InstallPath
        {
            get
            {
                return ReferenceManager.GetInstallLocation();
            }
        }

        public bool IsInventorDWG(string fullFileName)
        {
            return ReferenceManager.IsInventorDWG(fullFileName);
        }

        public long SoftwareVersion
        {
            get
            {
                return ReferenceManager.GetSoftwareVersion().Major;
            }
        }

        public string DisplayVersion
        {
            get
            {
                SoftwareVersion sv = ReferenceManager.GetSoftwareVersion();
                if (sv != null)
                    return sv.DisplayVersion;

                return string.Empty;
            }
        }

        // Returns file version
        private long GetSoftwareVersionSaved(string docName)
        {
            SoftwareVersion sv = ReferenceManager.GetSoftwareVersionSaved(docName);
            if (sv != null)
                return sv.Major;
            
            return INVALID_FILEVERSION;
        }

        // Opens the document
        public FileOpenResult OpenDoc(string docName)
        {
            // Only one document may be open; callers must call CloseDoc before opening another.
            if (m_openDoc != null)
                throw new Exception(Resource.OpenMultipleDocs);
            
            // File version does not work correctly, check if we can open the file at all first before the real check
            long fileVersion = GetSoftwareVersionSaved(docName);
            // The saved-version probe doubles as a readability check, so it runs before any
            // version comparison.
            if (fileVersion == INVALID_FILEVERSION)
                return FileOpenResult.InvalidFile;

            // Files saved by a newer major version than the running software are refused.
            if (fileVersion > this.SoftwareVersion)
                return FileOpenResult.NewerVersionFile;

            m_openDoc = ReferenceManager.OpenDocument(docName);
            if (m_openDoc == null)
                return FileOpenResult.Failure;

            // Drops any cache left from an earlier document; it is rebuilt on demand.
            m_rfCache = null;
            return FileOpenResult.Success;
        }

        // Closes the document
        public void CloseDoc()
        {
            if (m_openDoc != null)
            {
                // The manager is told first, then the document object is disposed.
                ReferenceManager.CloseDocument(m_openDoc);

                m_openDoc.Dispose();
                m_openDoc = null;
            }
        }
        
        #region Handling of redirections  
        // Computes the relative path from the fromUri to the toUri
        // if it's not possible to do this without going up from the fromUri directory
        // then empty string is returned.
        private static string MakeRelativePathWithoutBackingUp(Uri fromUri, Uri toUri)
        {
            // With no workspace or project to anchor to, no relative path is produced.
            if (fromUri == null)
            {
                return string.Empty;
            }

            Uri relativeUri = fromUri.MakeRelativeUri(toUri);
            // MakeRelativeUri hands back the target's absolute path when the two URIs share no
            // root.
            if (relativeUri.OriginalString == toUri.AbsolutePath)
            {
                // No relative path could be obtained hence converted to absolute path
                return string.Empty;
            }
            
            // If it's a rooted path, we don't want it
            if (Path.IsPathRooted(relativeUri.OriginalString))
            {
                return string.Empty;
            }

            string relativeRoot = Uri.UnescapeDataString(relativeUri.OriginalString);            
            
            // We don't want any relative path that's rooted in a parent directory
            if (relativeRoot.StartsWith(@"..")) 
            {
                // Paths that would climb above the base directory, such as "..\lib\a.ipt", are
                // rejected.
                return string.Empty; 
            }

            //For relative IPJ paths relative to the saved ipj file in the XML, DWG paths relative to doc
            if (relativeRoot.IndexOf('/') == -1)
            {
                // The file sits directly in the base directory, for example base "C:\ws\test.txt"
                // and target "C:\ws\a.ipt".
                return @".\";
            }

            relativeRoot = relativeRoot.Replace(@"/",@"\");
            // Keeps only the folder part: "sub/dir/a.ipt" becomes "sub\dir".
            relativeRoot = relativeRoot.Substring(0, relativeRoot.LastIndexOf(@"\"));

            return relativeRoot;
        }

        // Saves redirection information to the document
        public void SaveRedirectionInfo(string localRootDirectory, bool updateOriginalFile, Dictionary<string, IFileReferenceOperationResult> refIdToIResultsMap)
        {
            // Collects only cache entries that have been given a new name; the rest need no
            // redirection.
            Dictionary<string, IReferenceFileCacheEntry> cachedReferencesWithNewFileName = new Dictionary<string, IReferenceFileCacheEntry>();


            //update file info to reference
            if (m_rfCache != null)
            {
                System.Collections.IDictionaryEnumerator enumerator = m_rfCache.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    IReferenceFileCacheEntry fileCacheEntry = enumerator.Value as IReferenceFileCacheEntry;
                    if ((fileCacheEntry != null) && (fileCacheEntry.NewFullFileName != null)) // cached file has been renamed
                    {
                        string key = enumerator.Key.ToString();
                        ExceptionUtils.GetNonNullOrThrow(key, "key", "SaveRedirectionInfo");
                        cachedReferencesWithNewFileName[key] = fileCacheEntry;
                    }
                }
            }

            // With nothing renamed, the document's existing redirection XML is left as it is.
            if (cachedReferencesWithNewFileName.Count == 0) // nothing cached, nothing to change
                return;

            string redirectionInfo = RedirectionInfo;

            RedirectionsOuterTag outerTagResult;
            // Existing redirection XML is parsed and extended so earlier redirections are kept.
            if (!string.IsNullOrEmpty(redirectionInfo))
            {
                var serializer = new XmlSerializer(typeof(RedirectionsOuterTag));
                using (var reader = new StringReader(redirectionInfo))
                {
                    outerTagResult = ExceptionUtils.GetNonNullOrThrow((RedirectionsOuterTag)serializer.Deserialize(reader), "outerTagResult", "SaveRedirectionInfo");
                }
            }              
            else
            {
                outerTagResult = new RedirectionsOuterTag();
            }

            RedirectionsOuterTag newOuterTag = outerTagResult;
            // Each save gets a fresh redirection revision GUID in braces, tied to the current
            // database revision.
            newOuterTag.LastSave = new LastSave()
            {
                RevisionID = this.DatabaseRevisionId,
                RedirectionRevID = "{" + Guid.NewGuid().ToString() + "}"
            };

            newOuterTag.OldLoc = new Location
            {
                FullPath = Doc?.GetFullFileName()
            };

            String oldFullPath = ExceptionUtils.GetNonNullOrThrow(newOuterTag.OldLoc.FullPath, "FullPath", "SaveRedirectionInfo");
            String oldRelPath = MakeRelativePathWithoutBackingUp(GetWorkspacePath(), new Uri(oldFullPath));
            if (!String.IsNullOrEmpty(oldRelPath))
            {
                newOuterTag.OldLoc.RelativePath = oldRelPath;
            }
            
            // The document itself is not moved, so its new location is the same object as its old
            // one.
            newOuterTag.NewLoc = newOuterTag.OldLoc;

            var retOuterTagResult = newOuterTag; 
            if (retOuterTagResult.DatabaseRedirections == null)
            {
                retOuterTagResult.DatabaseRedirections = new Redirections
                {
                    Redirection = new List<Redirection>()
                };
            }

            if (retOuterTagResult.DocumentRedirections == null)
            {
                retOuterTagResult.DocumentRedirections = new Redirections
                {
                    Redirection = new List<Redirection>()
                };
            }

            // For each cached entry
            System.Collections.IDictionaryEnumerator enumer = cachedReferencesWithNewFileName.GetEnumerator();
            while (enumer.MoveNext())
            {
                IReferenceFileCacheEntry rfcEntry = enumer.Value as IReferenceFileCacheEntry;
                if (rfcEntry == null)
                    continue;

                // Still empty when NewLoc is built, so FullPath always takes the new full file
                // name.
                string relPath = string.Empty;

                // Look if the full redirection tag with that index already exists in XML
                Redirection redirectionWithNewName = newOuterTag.FindRedirectionByIndex(rfcEntry.RedirectionIndex, rfcEntry.IsDatabaseRedirection);
                if (redirectionWithNewName != null)
                {
                    // If it exists, we just set up the redirected tag in it
                    redirectionWithNewName.NewLoc = new Location()
                    {
                        FullPath = (!string.IsNullOrEmpty(relPath)) ? relPath : rfcEntry.NewFullFileName
                    };

                    relPath = MakeRelativePathForRfcEntry(rfcEntry, true);
                    if (!String.IsNullOrEmpty(relPath))
                    {
                        redirectionWithNewName.NewLoc.RelativePath = relPath;
                        // Add throws if the same RedirectionId is already in the caller's map.
                        if (refIdToIResultsMap != null)
                        {
                            IFileReferenceOperationResult itemResult = new FileReferenceOperationResult(true, string.Empty);
                            refIdToIResultsMap.Add(rfcEntry.RedirectionId, itemResult);
                        }
                    }
                    else
                    {
                        // An out-of-cone result is still reported as a success, with the
                        // explanation as its message.
                        if (refIdToIResultsMap != null)
                        {
                            //  The redirection tag for IPJ type  value '<old_full_path>' was not added to the XML block because the calculated relative new path to the IPJ file '<ipj_file_full_path>' is out of IPJ directory cone.
                            string out_of_cone = String.Format(Resource.RedirStreamPreviousRedirIpjPathOutOfCone, rfcEntry.NewFullFileName, this.ProjectFile);
                            IFileReferenceOperationResult itemResult = new FileReferenceOperationResult(true, out_of_cone);
                            refIdToIResultsMap.Add(rfcEntry.RedirectionId, itemResult);
                        }
                    }
                    redirectionWithNewName.NewLoc.LibraryName = rfcEntry.NewLibraryName;
                }
                else
                {
                    // Redirection with this index in whole XML does not exist, new one must be created
                    Redirection newRedirection = new Redirection()
                    {
                        Index = rfcEntry.RedirectionIndex,
                        OldLoc = new Location()
                        {
                            FullPath = enumer.Key.ToString()
                        }
                    };

                    string originalRelPath = MakeRelativePathForRfcEntry(rfcEntry, false);
                    if (!string.IsNullOrEmpty(originalRelPath))
                    {
                        newRedirection.OldLoc.RelativePath = originalRelPath;
                    }
                    newRedirection.OldLoc.LibraryName = rfcEntry.OriginalLibraryName;

                    newRedirection.NewLoc = new Location()
                    {
                        FullPath = (!string.IsNullOrEmpty(relPath)) ? relPath : rfcEntry.NewFullFileName
                    };

                    relPath = MakeRelativePathForRfcEntry(rfcEntry, true);
                    if (!string.IsNullOrEmpty(relPath))
                    {
                        newRedirection.NewLoc.RelativePath = relPath;
                        if (refIdToIResultsMap != null)
                        {
                            IFileReferenceOperationResult itemResult = new FileReferenceOperationResult(true, string.Empty);
                            refIdToIResultsMap.Add(rfcEntry.RedirectionId, itemResult);
                        }
                    }
                    else
                    {
                        if (refIdToIResultsMap != null)
                        {
                            string out_of_cone = String.Format(CultureInfo.CurrentCulture, Resource.RedirStreamNewRedirIpjPathOutOfCone, rfcEntry.NewFullFileName, this.ProjectFile);
                            IFileReferenceOperationResult itemResult = new FileReferenceOperationResult(true, out_of_cone);
                            refIdToIResultsMap.Add(rfcEntry.RedirectionId, itemResult);
                        }
                    }
                    newRedirection.NewLoc.LibraryName = rfcEntry.NewLibraryName;

                    // The lists were created above when missing, so the new redirection lands in
                    // the matching group.
                    if (rfcEntry.IsDatabaseRedirection)
                    {
                        retOuterTagResult.DatabaseRedirections.Redirection?.Add(newRedirection);
                    }
                    else
                    {
                        retOuterTagResult.DocumentRedirections.Redirection?.Add(newRedirection);
                    }
                }
            }

            // Add Redirection tags to the whole XML
            string retVal = CustomXmlSerialization.SerializeToString(retOuterTagResult);

            // With updateOriginalFile false the XML is built but never written back.
            if (updateOriginalFile)
                RedirectionInfo = retVal;
        }

        // Computes the workspace path, library path if set then project path if set, else null
        public Uri GetWorkspacePath()
        {
            // first fallback - workspace
            if (!string.IsNullOrEmpty(this.Workspace))
            {
                // A dummy file name is added so relative paths resolve against the workspace
                // folder itself, not its parent.
                return new Uri(this.Workspace + @"\test.txt");
            }

            // Second fallback - project
            if (!string.IsNullOrEmpty(this.ProjectFile))
            {
                // The project file URI works as the base, so paths come out relative to its
                // folder.
                return new Uri(this.ProjectFile);
            }
            
            return null;
        }

        // Creates relative path for for RFC entry based on the new or original info
        private string MakeRelativePathForRfcEntry(IReferenceFileCacheEntry rfcEntry, bool bForNewName)
        {
            // Uses the library folder when the entry has one, otherwise the workspace or project.
            string retVal = string.Empty;

            if (bForNewName) // relpath should be based on new name
            {
                // Only valid after a new name has been set; throws when none exists.
                string newFullName = ExceptionUtils.GetNonNullOrThrow(rfcEntry.NewFullFileName, "NewFullFileName", "MakeRelativePathForRfcEntry");
                if (!string.IsNullOrEmpty(rfcEntry.NewLibraryPath))
                {
                    retVal = MakeRelativePathWithoutBackingUp(new Uri(rfcEntry.NewLibraryPath + @"\test.txt"), new Uri(newFullName));
                }
                else
                {
                    retVal = MakeRelativePathWithoutBackingUp(GetWorkspacePath(), new Uri(newFullName));
                }
            }
            else // relpath should be based on original name
            {
                if (!string.IsNullOrEmpty(rfcEntry.OriginalLibraryPath))
                {
                    retVal = MakeRelativePathWithoutBackingUp(new Uri(rfcEntry.OriginalLibraryPath + @"\test.txt"), new Uri(rfcEntry.OriginalFullFileName));
                }
                else
                {
                    retVal = MakeRelativePathWithoutBackingUp(GetWorkspacePath(), new Uri(rfcEntry.OriginalFullFileName));
                }
            }

            return retVal;
        }
        #endregion

        #region Properties

        // Returns absolute file name of the associated ipj file
        public string ProjectFile
        {
            get
            {
                // An empty string is returned when no project is set.
                return ReferenceManager.GetProject() ?? string.Empty;
            }
            set
            {
                SetProjectFile(value);
            }
        }

        private void SetProjectFile(string projectFullFileName, bool setAsDefaultProject = false)
        {
            ReferenceManager.SetProject(projectFullFileName, setAsDefaultProject);
        }

        public void Libraries(Dictionary<string, string> libraries)
        {
            ReferenceManager.GetLibraries(libraries);
        }

        // Returns all cached referenced files
        public Dictionary<string, IReferenceFileCacheEntry> GetCacheReferencedFiles()
        {
            // Built lazily on first request for the open document.
            if (m_rfCache == null)
                FillCachedRefFiles();

            if (m_rfCache != null)
            {
                // The copy is keyed by lower-cased resolved path, or by full file name when the
                // resolved path is missing or already taken; the first entry wins.
                var cachedFiles = new Dictionary<string, IReferenceFileCacheEntry>(m_rfCache.Count);
                // There are some (Positioner) components, such as portal frame
                // that needs both resolved path and non-resolved path to its inner content
                System.Collections.IDictionaryEnumerator enumerator = m_rfCache.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    IReferenceFileCacheEntry fileCacheEntry = enumerator.Value as IReferenceFileCacheEntry;
                    if (fileCacheEntry != null)
                    {
                        if (!string.IsNullOrEmpty(fileCacheEntry.ResolvedPath) && fileCacheEntry.ResolvedPath != null &&
                            !cachedFiles.ContainsKey(fileCacheEntry.ResolvedPath.ToLower()))
                        {
                            // Adding resolved path (full path lower case) so later we can easily lookup the info
                            cachedFiles.Add(fileCacheEntry.ResolvedPath.ToLower(), fileCacheEntry);
                        }
                        else if (!string.IsNullOrEmpty(fileCacheEntry.FullFileName) &&
                            !cachedFiles.ContainsKey(fileCacheEntry.FullFileName.ToLower()))
                        {
                            // Adding original path (full path lower case) so later we can easily lookup the info (for Positioner parts)
                            cachedFiles.Add(fileCacheEntry.FullFileName.ToLower(), fileCacheEntry);
                        }
                    }
                }
                return cachedFiles;
            }
            return new Dictionary<string, IReferenceFileCacheEntry>();
        }

        // Fills cache from inventor for current document
        private void FillCachedRefFiles()
        {
            // Replaced before references are read, so a failed read leaves an empty cache.
            m_rfCache = new Dictionary<string, IReferenceFileCacheEntry>();

            List<FileDescriptor> documentReferences = new List<FileDescriptor>();
            // With no open document the cache stays empty and no error is raised.
            if ((m_openDoc != null) && !m_openDoc.GetReferences(documentReferences))
                throw new Exception(Resource.FailedToGetDocumentReferences);

            foreach (var desc in documentReferences)
            {
                bool IsExternalReference;
                string FileName, ResolvedPath = null, OriginalLibraryName = null, NewLibraryName = null;

                IsExternalReference = !desc.m_IsForeignReference;
                FileName = desc.m_FullFileName; // display full filename, not possibly resolved one !
                // Reading the resolved path can throw a COMException; the entry is then cached
                // without one.
                try
                {
                    ResolvedPath = desc.m_ResolvedFullFileName;
                }
                catch (COMException) // member access outside server access for pipes and possibly other reasons
                {
                }                
                OriginalLibraryName = desc.m_LibraryName;
                string storedPath = desc.m_LastSavedLocation;
                string RedirectionId = desc.m_FileID.ToString();
                string oldName = storedPath;
                // Keys are lower-cased with invariant culture, so lookups must use the same form.
                string cleanStoredPath = storedPath.ToLower(CultureInfo.InvariantCulture);

                // A later reference with the same stored path overwrites an earlier one.
                m_rfCache[cleanStoredPath] = new ReferenceFileCacheEntry(FileName, IsExternalReference, RedirectionId,
                                desc.m_FileID, OriginalLibraryName, NewLibraryName, cleanStoredPath, ResolvedPath, oldName, desc.m_IsCloudFile, desc.m_PermanentDriveId);
            }
        }

        public void SetCacheReferencedFileName(IReferenceFileCacheEntry refCacheEntry, string newName)
        {
            SetCacheReferencedFileName(new List<IReferenceFileCacheEntry> { refCacheEntry }, newName);
        }

        public void SetCacheReferencedFileName(IList<IReferenceFileCacheEntry> oldRefEntries, string newName)
        {
            if (oldRefEntries == null)
                throw new ArgumentNullException("oldRefEntries");
            if (newName == null)
                throw new ArgumentNullException("newName");

            if (m_rfCache == null)
                FillCachedRefFiles();

            IReferenceFileCacheEntry fileCacheEntry = null;
            // get the last saved location for each file with the same redirection index to find which reference should be updated
            foreach (IReferenceFileCacheEntry oldRefEntry in oldRefEntries)
            {
                // The first old entry whose last location is in the cache is the one updated.
                if ((m_rfCache != null) && m_rfCache.ContainsKey(oldRefEntry.LastLocation))
                {
                    fileCacheEntry = m_rfCache[oldRefEntry.LastLocation];
                    break;
                }
            }

            if (fileCacheEntry == null)
                return;

            fileCacheEntry.NewFullFileName = newName;
            if (fileCacheEntry.RedirectionIndex == -1)
                fileCacheEntry.RedirectionIndex = oldRefEntries[0].RedirectionIndex;

            //try to remap library path
            Dictionary<string, string> libraries = new Dictionary<string, string>();
            Libraries(libraries);

            foreach (KeyValuePair<string, string> op in libraries)
            {
                string libPath = op.Value;
                if (!string.IsNullOrEmpty(libPath))
                {
                    //the new file name must be in one of the available libpath directories, otherwise the library could not be used anyway
                    
                    if (newName.StartsWith(libPath, StringComparison.OrdinalIgnoreCase))
                    {
                        // Ensure that we have full path match
                        // Avoid having /IJ/K/L/m.iam vs. /IJKL/m.iam comparison to be TRUE (this should not match)
                        if (newName.Length <= libPath.Length || newName[libPath.Length] != Path.DirectorySeparatorChar)
                        {
                            continue;
                        }
                        // The first library that matches wins; without a match the new library
                        // name and path stay unset.
                        fileCacheEntry.NewLibraryName = op.Key;
                        fileCacheEntry.NewLibraryPath = libPath;
                        break;
                    }
                    
                }
            }
        }

        // Gets the RedirectionInfo
        public string RedirectionInfo
        {
            get
            {
                // With no open document it reads as empty and writes are ignored.
                if (m_openDoc == null)
                    return string.Empty;

                string xml = m_openDoc.GetRedirectionInfo();
                if (xml == null)
                    xml = string.Empty;

                return xml;
            }
            set
            {
                if (m_openDoc == null)
                    return;
                
                String aValue = value;
                // Null is stored as an empty string.
                if (aValue == null)
                    aValue = string.Empty;

                m_openDoc.SetRedirectionInfo(aValue);
            }
        }

        #endregion
    }
}
