/*
 * Finds and rewrites a drawing's file dependencies, reports version strings, and unpacks or
 * redirects Inventor drawing data.
 */
using System.Collections.Generic;

namespace DBXEngineWrapper
{
    public interface IFileReferenceManager
    {
        /// <summary>
        /// Returns the dependent files; because the password flag, parent entry and drawing type
        /// are passed by ref, the call can change the caller's variables.
        /// </summary>
        IDependentFile[] GetAutoCADFileDependencies(string parentFullPathName, IDependencySettings settings, ref bool isPasswordProtected, ref IDependentFile parentFile, ref DwgFileType dwgType, bool recursive, bool useNewDwgUpdateApproachFeatureFlag, Dictionary<string, string> fileReferenceServiceConfig);
        /// <summary>
        /// Takes the parent by ref together with its dependent list, and returns IErrorInfo entries
        /// that each carry a reference id and a FileState.
        /// </summary>
        IErrorInfo[] UpdateAutoCADFileDependencies(ref IDependentFile parentFile, IDependentFile[] dependents, bool useNewDwgUpdateApproachFeatureFlag, Dictionary<string, string> fileReferenceServiceConfig);
        bool UnpackInventorDrawingFile(string dwgFileName, ref string idwFullFilename);
        bool SetInventorRedirectionsInfo(string dwgFileName, string redirectionsInfo);
        string GetSynergyInventorRefIdPattern();
        string GetLastSavedAsFileVersion(string fileName);
        string GetCurrentVersion();
        string GetCivil3DVersion(string fileName);
    }
}
