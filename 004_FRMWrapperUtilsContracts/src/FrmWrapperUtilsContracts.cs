using System;
using System.Collections.Generic;

namespace FRMWrapperUtils.Contracts
{
    /// <summary>
    /// Callers must check for Success, because every other member reports a failed open.
    /// </summary>
    public enum FileOpenResult
    {
        /// <summary>
        /// Kept apart from Failure so callers can tell a file saved by a newer version from one
        /// that cannot be read.
        /// </summary>
        NewerVersionFile,// File open failure, file open in newer version of sofware
        InvalidFile,
        Failure,
        Success
    }

    public interface IReferenceFileCacheEntry
    {

        string FullFileName { get; } // current file name - reflect changes to FileName

        //this functions as the name of the file that is opened via userLocation
        //this file is ONLY optionally used to open the file (tosses out attribute as there is no need for caching)
        //only variables returned are the current working file name and last saved file name as other references are based off of the REF_FILE_ID
        string OriginalFullFileName { get; }

        //this file name is the name that is accessed both when doing an open and caching via the cache map and CASH column
        //in some cases can end-up being the same as the open name given by the user, but this is not possible in a file-path based environment
        string NewFullFileName { get; set; }

        /// <summary>
        /// When this is false the reference is file based, and RedirectionId is blank and
        /// RedirectionIndex is 0.
        /// </summary>
        bool IsDatabaseRedirection { get; }

        /// <summary>
        /// Returns blank for file based references
        /// </summary>
        string RedirectionId { get; }

        /// <summary>
        /// Returns 0 for file based References
        /// </summary>
        int RedirectionIndex { get; set; }


        /// <summary>
        /// Returns name of library only where used 
        /// </summary>
        string OriginalLibraryName { get; }

        /// <summary>
        /// Returns library path from storage sysmbol to the library 
        /// </summary>
        string OriginalLibraryPath { get; }

        string NewLibraryName { get; set; }

        string NewLibraryPath { get; set; }

        string LastLocation { get; }

        string ResolvedPath { get; } // returns resolved path to file 

        string StoredPath { get; } // returns file path exactally as in Job Process (Relative Path)
        bool IsCloudFile { get; }
        string PermanentDriveId { get; }
    }


    /// <summary>
    /// Callers own the manager and must dispose it when they are done with it.
    /// </summary>
    public interface IFileReferenceMgr : IDisposable
    {
        string DatabaseRevisionId { get; }
        string DisplayVersion { get; }
        string InstallPath { get; }
        string ProjectFile { get; set; }
        string RedirectionInfo { get; set; }
        long SoftwareVersion { get; }
        string Workspace { get; }

        void CloseDoc();

        /// <summary>
        /// Cache dictionary contains ReferencedFileId as Key and ReferenceFileCacheEntry as value.
        /// </summary>
        Dictionary<string, IReferenceFileCacheEntry> GetCacheReferencedFiles();

        Uri GetWorkspacePath();

        bool IsInventorDWG(string fullFileName);

        void Libraries(Dictionary<string, string> libraries);

        FileOpenResult OpenDoc(string docName);

        /// <summary>
        /// Each result in refIdToResultsMap is keyed by a referenced file id, the same kind of key
        /// that GetCacheReferencedFiles uses.
        /// </summary>
        void SaveRedirectionInfo(string localRootDirectory, bool updateOriginalFile, Dictionary<string, IFileReferenceOperationResult> refIdToResultsMap);

        /// <summary>
        /// Applies one new name to every entry in the list, so more than one reference can be
        /// pointed at the same file.
        /// </summary>
        void SetCacheReferencedFileName(IList<IReferenceFileCacheEntry> oldRefEntries, string newName);

        void SetCacheReferencedFileName(IReferenceFileCacheEntry refCacheEntry, string newName);
    }

 
    public interface IFileReferenceOperationResult
    {
        bool Success { get; }
        string Message { get; }
    }

    /// <summary>
    /// Each call returns a new manager that the caller has to dispose.
    /// </summary>
    public interface IFrmWrapperUtilsFactory
    {
        IFileReferenceMgr CreateFileReferenceManager();
    }
}
