/*
 * Reads and rewrites the references between files through an `IFileOperationsReferenceService`.
 * `GetFileReferences` sends a property list and turns failed result entries into
 * `GetReferenceError` records. It then walks each result's composed references, splitting them
 * into existing `Reference` objects and `MissingReference` objects. It removes missing children
 * from the returned file set and drops errors that concern missing files. `HasPathChanged` and
 * `CanSupportPathsForReference` decide whether a stored relative path still resolves from the
 * parent's folder to the reference's actual location. `UpdateFileReferences` sends new paths to
 * the service and logs any failure instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Autodesk.Common.Logging;
using static Autodesk.DesktopConnector.DataSources.API.CoreServices.Logging;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using JALVIREX.Service.Contracts;
using JALVIREX.WcfClient.SDK;
using JALVIREX.Common.Utils;
using Autodesk.DesktopConnector.DataSources.API.Common;
using System.Security;
using FileUtil = Autodesk.DesktopConnector.DataSources.API.Common.FileUtil;
using System.IO;

namespace Autodesk.DesktopConnector.DataSources.API.DiskConnector
{
    internal sealed class Jalvirex : IJalvirex
    {
        /// <summary>
        /// The service used for every call; it is the injected instance or a
        /// `JalvirexClientWrapper` from the parameterless constructor.
        /// </summary>
        private readonly IFileOperationsReferenceService _serviceWrapper;
        /// <summary>
        /// This registry key is sent as `AutoCAD.MachineRegistryProductKey` in every request this
        /// class makes.
        /// </summary>
        private readonly string _acadRegistryPath = @"SOFTWARE\Autodesk\Melvitia\JALVIREX\Plugins\Libraries\RealDWG";


        /// <summary>
        /// Only this constructor sets `ApplicationState.Instance.JALVIREXInstanceId`; the injecting
        /// constructor leaves it untouched.
        /// </summary>
        public Jalvirex()
            : this(new JalvirexClientWrapper())
        {
            ApplicationState.Instance.JALVIREXInstanceId = "Desktop Connector";
        }

		public Jalvirex(IFileOperationsReferenceService jalvirexServiceWrapper)
		{
			_serviceWrapper = jalvirexServiceWrapper;
		}

        public GetReferencesResult GetFileReferences(string file, string inventorProjectFile)
        {

            // File names are compared case-insensitively, so parent names that differ only in case
            // are counted once.
            var childPathsHash = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var references = new List<Reference>();

            var missingReferences = new List<MissingReference>();

            var batchResult = new List<GetReferenceError>();
            List<Property> propList = new List<Property>();
            // The project file property is added only when one is given; the other three
            // properties are always sent.
            if (!string.IsNullOrEmpty(inventorProjectFile))
            {
                propList.Add(new Property { Name = "Inventor.ProjectFile", Value = inventorProjectFile });
            }
            propList.Add(new Property { Name = "AutoCAD.IncludeFontFiles", Value = "False" });
            propList.Add(new Property { Name = "AutoCAD.IncludeMaterialTextureFiles", Value = "False" });
            propList.Add(new Property { Name = "AutoCAD.MachineRegistryProductKey", Value = _acadRegistryPath });

            // The request passes no cancellation token and sets the final flag to true, which the
            // wrapper forwards as `goDeep`.
            var filesResult = _serviceWrapper.GetFileReferences(file, propList.ToArray(), null, true);

            // Errors are collected only when the failures map has entries. Inside that, only
            // entries with exception text or a provider failure flag become `GetReferenceError`
            // records.
            if ((filesResult?.FailuresMap != null) && filesResult.FailuresMap.Any())
            {
                var refsWithFailures = filesResult.GetFileReferencesMap
                    .Where(f => !string.IsNullOrWhiteSpace(f.ReferenceResult.Exception) || f.ReferenceResult.ProviderFailureOccurred);
                if (refsWithFailures != null && refsWithFailures.Any())
                {
                    foreach (var frm in refsWithFailures)
                    {
                        var refProvName = string.Empty;

                        var refFileName = frm.FileName;
                        var exception = string.Empty;
                        if (!string.IsNullOrWhiteSpace(frm.ReferenceResult.Exception))
                        {
                            exception = frm.ReferenceResult.Exception;
                        }
                        // When provider results exist, the first provider's name and exception
                        // replace the result-level exception, even if that provider's exception is
                        // empty. For example, a result exception "X" with a provider exception ""
                        // yields "".
                        if (frm.ReferenceResult.FileReferenceProviderResults.Length > 0)
                        {
                            var pr = frm.ReferenceResult.FileReferenceProviderResults[0];
                            refProvName = pr.Name;
                            exception = pr.Exception;
                        }
                        var re = new GetReferenceError(refProvName, refFileName, exception);
                        batchResult.Add(re);

                    }
                }
            }

            // A null service result or an empty map leaves every list empty, and an all-empty
            // result is returned.
            var allResults = filesResult?.GetFileReferencesMap;
            if (allResults?.Length > 0)
            {
                foreach (var frm in allResults)
                {
                    var currentResult = frm.ReferenceResult;
                    var childRefs = currentResult.ComposedFileReferences;
                    var parentFileName = currentResult.FileName;
                    // Each parent is added to the file set even if it has no child references.
                    childPathsHash.Add(parentFileName);
                    foreach (var fRef in childRefs)
                    {
                        var refId = fRef.FullPath;

                        // A child is split by whether its full path exists on disk. Missing
                        // children keep their original path, while existing ones have both the
                        // parent and child upper-cased.
                        if (!FileUtil.FileExists(refId))
                        {
                            missingReferences.Add(new MissingReference(parentFileName.ToUpperInvariant(), new Autodesk.Common.IO.FilePath(refId), fRef.RefId));
                        }
                        else
                        {
                            var reference = new Reference(parentFileName.ToUpperInvariant(), refId.ToUpperInvariant(), fRef.RefId);
                            // The stored references whose `RefId` appears in this composed
                            // reference's `ComposedRfId` are the ones tested. The reference is
                            // marked changed if any of their stored paths no longer resolves to
                            // the child's full path.
                            var refsReleventToThisRef = currentResult.FileReferences.Where(x => fRef.ComposedRfId.Contains(x.RefId, StringComparer.InvariantCulture));
                            reference.HasChanged = refsReleventToThisRef.Any(x => HasPathChanged(new Autodesk.Common.IO.FilePath(parentFileName), new Autodesk.Common.IO.FilePath(fRef.FullPath), x.StoredPath));
                            references.Add(reference);
                        }
                    }
                }
            }

            // This removes a missing child from the file set only when that child is also a parent
            // name, compared without regard to case.
            foreach (var missingReference in missingReferences)
            {
                childPathsHash.Remove(missingReference.MissingChildPath.Value);
            }

            // An error is dropped when its file name, wrapped as a `FilePath`, equals the path of
            // a missing child.
            var missingFiles = new HashSet<Autodesk.Common.IO.FilePath>(missingReferences.Select(r => r.MissingChildPath));

            //Don't report errors for missing files.
            var results = batchResult.Where(r => !missingFiles.Contains(new Autodesk.Common.IO.FilePath(r.FileName)));

            return new GetReferencesResult(childPathsHash.ToArray(), references.ToArray(), missingReferences.ToArray(), results.ToArray());
        }

        /// <summary>
        /// Makes a non-deep request carrying only the registry key. Returns true when any result
        /// property named `AutoCAD.FileType.Result` has one of the two listed values, compared
        /// case-insensitively.
        /// </summary>
        public bool DoesDwgRequireInventorProjectFile(string file)
        {
            var propList = new List<Property>();
            propList.Add(new Property { Name = "AutoCAD.MachineRegistryProductKey", Value = _acadRegistryPath });
           
            var filesResult = _serviceWrapper.GetFileReferences(file, propList.ToArray(), null, false);

            return filesResult.GetFileReferencesMap.Select(frm => frm.ReferenceResult)
                .Select(rr => rr.ResultPropertiesArray)
                .SelectMany(results => results)
                .Where(rp => rp.Name.Equals("AutoCAD.FileType.Result", StringComparison.InvariantCultureIgnoreCase) &&
                             (rp.Value.Equals("Inventor", StringComparison.InvariantCultureIgnoreCase) || rp.Value.Equals("AcadSynergy", StringComparison.InvariantCultureIgnoreCase)))
                .Any();
        }

        public void UpdateFileReferences(string file, string destinationFileName, string inventorProjectFile, IEnumerable<UpdatedReference> updatedReferences)
        {
            // With a null or empty set of updates, the method returns without calling the service.
            if ((updatedReferences == null) || (!updatedReferences.Any()))
            {
                return;
            }

            var referencesToBeUpdated = new List<FileReferenceIn>();
            foreach (var reference in updatedReferences)
            {
                var referenceIn = new FileReferenceIn
                                  {
                                      RefId = reference.Id,
                                      Path = reference.Path
                                  };
                referencesToBeUpdated.Add(referenceIn);
            }

            // `destinationFileName` is sent as the update root; `ReferenceService` passes the
            // destination's directory here.
            var properties = new List<Property>
                             {
                                 new Property { Name = "Operation.UpdateReferencesRoot", Value = destinationFileName}
                             };
            if (!string.IsNullOrEmpty(inventorProjectFile))
            {
                properties.Add(new Property { Name = "Inventor.ProjectFile", Value = inventorProjectFile });
            }
            properties.Add(new Property { Name = "AutoCAD.MachineRegistryProductKey", Value = _acadRegistryPath});
            var updateResult = _serviceWrapper.UpdateFileReferences(file, referencesToBeUpdated.ToArray(), properties.ToArray());
            // Failures are only logged, so this method returns normally even when the service
            // reports an error.
            HandleUpdateFileReferencesErrors(updateResult);
        }

        /// <summary>
        /// Logs the overall failure with its exception when `Success` is false. Then, only when
        /// `ProviderFailureOccurred` is set, it logs a summary and one entry per provider that has
        /// a failure flag or exception text.
        /// </summary>
        private static void HandleUpdateFileReferencesErrors(UpdateReferencesResult updateResult)
        {
            if (!updateResult.Success)
            {
                var properties = new[]
                {
                    new KeyValuePair<string, string>("Exception", updateResult.Exception)
                };

                Logger?.Log(LogType.Error, properties, "JALVIREX.UpdateFileReferences failed for {FileName}", updateResult.FileName);
            }

            if (!updateResult.ProviderFailureOccurred)
            {
                return;
            }

            Logger?.Log(LogType.Error, "JALVIREX.UpdateFileReferences had one ore more provider failures");
            foreach (var updateReferencesServiceResult in updateResult.UpdateReferenceProvidersResults.Where(rpr => (rpr.UpdatedReferenceFailureOccurred || !string.IsNullOrEmpty(rpr.Exception))))
            {
                var errorProps = new[]
                                 {
                                     new KeyValuePair<string, string>("Exception", updateReferencesServiceResult.Exception)
                                 };
                Logger?.Log(LogType.Error, errorProps, "JALVIREX.UpdateFileReferences provider failure: {FOPProviderName}", updateReferencesServiceResult.Name);
            }
        }

        private static void ThrowUpdateFileReferencesErrorException(string exceptionAsString)
        {
            var exceptionMessage = "File Operating System UpdateFileReferences failed";
            if (!string.IsNullOrEmpty(exceptionAsString))
            {
                exceptionMessage += ": " + exceptionAsString;
            }

            throw new InvalidOperationException(exceptionMessage);
        }

        /// <summary>
        /// A rooted stored path always counts as changed. Otherwise the stored path is resolved
        /// from the parent's folder and compared with the actual path. For example, parent
        /// `C:\a\b\p.dwg` with stored `..\x.dwg` resolves to `C:\a\x.dwg`, which is unchanged if
        /// the reference is at `C:\a\x.dwg`.
        /// </summary>
        internal static bool HasPathChanged(Autodesk.Common.IO.FilePath parentFullPath, Autodesk.Common.IO.FilePath refFullPath, string refStoredPath)
        {
            if (Path.IsPathRooted(refStoredPath))
            {
                return true;
            }

            parentFullPath = new Autodesk.Common.IO.FilePath(NormalizePath(parentFullPath));
            refFullPath = new Autodesk.Common.IO.FilePath(NormalizePath(refFullPath));
            refStoredPath = NormalizePath(refStoredPath);
            var rootFolderOfParent = new Autodesk.Common.IO.FolderPath(System.IO.Path.GetDirectoryName(parentFullPath));
            // A relative path that would climb above the drive root counts as changed without
            // trying to resolve it.
            if (!CanSupportPathsForReference(rootFolderOfParent, new Autodesk.Common.IO.RelativePath(refStoredPath)))
            {
                return true;
            }

            var parentRelativeReferencePath = new Autodesk.Common.IO.FilePath(Path.Combine(rootFolderOfParent, refStoredPath));
            try {
                var absoluteParentRef = new Autodesk.Common.IO.FilePath(Path.GetFullPath(parentRelativeReferencePath));
                return !refFullPath.Equals(absoluteParentRef);
            }
            catch (Exception ex) when (ex is ArgumentException || ex is SecurityException || ex is PathTooLongException)
            {
                return true;
            }
        }

        /// <summary>
        /// Checks that the parent's folder has enough segments below its root to absorb the leading
        /// `..` segments. For example, with `C:\a\b` the root `C:` is one segment and the folder
        /// has three, so up to two `..` fit: `..\..\x.dwg` passes and `..\..\..\x.dwg` fails.
        /// </summary>
        private static bool CanSupportPathsForReference(Autodesk.Common.IO.FolderPath rootedFolderPath, Autodesk.Common.IO.RelativePath relativeFilePath)
        {
            //on windows \ and / are equivalent. For simplicity, standardise these to \ so we can apply the 3 rules below.
            rootedFolderPath = new Autodesk.Common.IO.FolderPath(NormalizePath(rootedFolderPath));
            relativeFilePath = new Autodesk.Common.IO.RelativePath(NormalizePath(relativeFilePath));

            //Rule1. the root folder has to have a path root.
            var directoryPathRoot = Path.GetPathRoot(rootedFolderPath).Trim(Path.DirectorySeparatorChar);
            if (string.IsNullOrWhiteSpace(directoryPathRoot))
            {
                return false;
            }


            //Rule2: count the leading ".." segments of the relative path.
            // E.g. ..\..\FileName.dwg has 2 '..'s
            var relativePathSegments = relativeFilePath.Value.Split(Path.DirectorySeparatorChar);
            var countOfDirsPointToParent = 0;
            // Only leading `..` segments are counted; a `..` after a normal segment stops the
            // count.
            for (int i = 0; i < relativePathSegments.Count(); i++)
            {
                if (!relativePathSegments[i].Equals("..", StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
                countOfDirsPointToParent++;
            }

            //Rule3: dive into the full parent path and go up same number of parents
            //and make sure we don't hit disk root.
            if (countOfDirsPointToParent == 0)
            {
                return true;
            }

            var driveSegments = directoryPathRoot.Split(Path.DirectorySeparatorChar);
            var countOfSegmentsInDrive = driveSegments.Count();

            var rootedSegments = rootedFolderPath.Value.Trim(Path.DirectorySeparatorChar).Split(Path.DirectorySeparatorChar);

            var countOfSegmentsInRootedFolder = rootedSegments.Count();

            return (countOfSegmentsInRootedFolder - countOfSegmentsInDrive) >= countOfDirsPointToParent;
        }

        /// <summary>
        /// Replaces the alternate separator with the primary one so that splitting on
        /// `Path.DirectorySeparatorChar` sees every segment.
        /// </summary>
        private static string NormalizePath(string path)
        {
            return path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
        }


        /// <summary>
        /// A parent-to-child link; `HasChanged` starts false and is set afterwards by
        /// `GetFileReferences`.
        /// </summary>
        public class Reference
        {
            public Reference(string parentFile, string childFile, string id)
            {
                Parent = parentFile;
                Child = childFile;
                Id = id;
                HasChanged = false;
            }

            public string Parent { get; private set; }
            public string Child { get; private set; }
            public string Id { get; private set; }
            public bool HasChanged { get; set; }
        }

        public class GetReferenceError
        {
            public GetReferenceError(string providerName, string fileName, string exception)
            {
                ProviderName = providerName;
                FileName = fileName;
                Exception = exception;
            }

            public string ProviderName { get; private set; }
            public string FileName { get; private set; }
            public string Exception { get; private set; }
        }

        /// <summary>
        /// A null error array is stored as an empty array, so callers can enumerate
        /// `GetReferenceErrors` without a null check.
        /// </summary>
        internal class GetReferencesResult
        {
            public GetReferencesResult(string[] files, Reference[] references, MissingReference[] missingReferences, GetReferenceError[] referenceErrors)
            {
                Files = files;
                References = references;
                MissingReferences = missingReferences;
                GetReferenceErrors = referenceErrors ?? new GetReferenceError[0];
            }

            public string[] Files { get; private set; }
            public Reference[] References { get; private set; }
            public MissingReference[] MissingReferences { get; private set; }
            public GetReferenceError[] GetReferenceErrors { get; private set; }
        }
    }

    /// <summary>
    /// One requested change: `Id` is sent as the reference's `RefId` and `Path` as its new path.
    /// </summary>
    public class UpdatedReference
    {
        public string Id { get; set; }
        public string Path { get; set; }

        public UpdatedReference(string id, string path)
        {
            Id = id;
            Path = path;
        }
    }
}
