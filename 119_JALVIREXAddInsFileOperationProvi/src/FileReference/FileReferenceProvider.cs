/*
 * Finds and rewrites the external file dependencies stored in a scene file. GetReferences reads
 * each dependency through MaxFileInterface and locates the file with GetActualLocation's ordered
 * search: the absolute path, the nearest .mxp project and its folders, the scene's folder tree,
 * and finally the stored resolved name. It reports one reference per distinct location.
 * Dependencies that land on a location already reported are hidden and recorded in a JSON map,
 * which is kept in a named stream inside the same file. UpdateReferences reads that map back, so a
 * new path for a reported reference also moves its hidden duplicates before all dependencies are
 * written back.
 */
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ReferenceUtils;
using JALVIREX.SDK.Common;
using ProviderPropertyResult = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ProviderPropertyResult;
using IniParser;
using MaxFileUtilities;
using MaxFileUtilities.DataModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace JALVIREX.AddIns.FileOperationProviders._3dsMax.FileReference
{
    using FileReference = JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.References.FileReference;

    public class FileReferenceProvider : FileReferenceServiceBase
    {
        public override Boolean SupportsReferenceUpdates => true;

        public override GetReferencesResult GetReferences(SourceFile file, ProviderPropertyManagerInstance propertyManagerInstance)
        {
            try
            {
                // Clears only the read-only flag and keeps the other attributes, so the scene file
                // can be written when the duplicate map is stored below. The flag stays cleared
                // afterwards.
                File.SetAttributes(file.FileName, File.GetAttributes(file.FileName) & ~FileAttributes.ReadOnly);
                Logger.Log($"ReferenceProvider.GetReferencesXXX called for file={file.FileName}");

                // This normalized form is used to call the file utilities and to compare resolved
                // locations. That lets a dependency that points back at the scene itself be
                // recognized regardless of letter case or slash style.
                String nFileName = GetNormalizedPath(file.FileName);
                // Maps each normalized resolved location to the first reference found there. Only
                // these values are returned.
                Dictionary<String, FileReference> nMaps = new Dictionary<String, FileReference>();
                // Keys are the RefId of that first reference, and values list the asset ids of
                // later dependencies that resolved to the same place. For example, ids 1 and 7
                // both resolving to c:/maps/wood.png leave one nMaps entry, for id 1, and this map
                // holds {"1": ["7"]}.
                Dictionary<String, List<String>> duplicatedRefsDic = new Dictionary<string, List<string>>();

                // Try to find the right path for each dependency
                List<ProviderPropertyResult> providerPropertiesResult = new List<ProviderPropertyResult>();

                // Enumeration order decides which dependency becomes the reported reference and
                // which become its hidden duplicates.
                foreach (var dependency in MaxFileInterface.GetExternalDependencies(nFileName))
                {
                    Logger.Log("===========================================================");
                    Logger.Log($"fileName: {dependency.fileName}");
                    Logger.Log($"resolvedFileName: {dependency.resolvedFileName}");
                    Logger.Log($"assetType: {dependency.assetType}");
                    Logger.Log("===========================================================");

                    FileReference actualFrDependency;
                    String nActualLocation;

                    try
                    {
                        // Only FileNotFoundException, meaning no candidate exists, is handled
                        // here. Any other exception reaches the outer catch and fails the whole
                        // call.
                        actualFrDependency = GetActualLocation(nFileName, dependency);
                        nActualLocation = GetNormalizedPath(actualFrDependency.Path);
                    }
                    catch (FileNotFoundException)
                    {
                        // An unresolvable dependency is still reported, using the name stored in
                        // the file as both its current and its stored path.
                        actualFrDependency = GetFileReference(dependency.assetId.ToString(), dependency.fileName, dependency.fileName);
                        nActualLocation = GetNormalizedPath(actualFrDependency.Path);
                    }

                    // Skips a dependency that resolves to the scene file itself.
                    if (nActualLocation != nFileName)
                    {
                        // If the location is already taken, this dependency is hidden and its
                        // asset id is appended under the first reference's RefId.
                        if (nMaps.ContainsKey(nActualLocation))
                        {
                            if (duplicatedRefsDic.ContainsKey(nMaps[nActualLocation].RefId))
                            {
                                duplicatedRefsDic[nMaps[nActualLocation].RefId].Add(dependency.assetId.ToString());
                            }
                            else
                            {
                                duplicatedRefsDic.Add(nMaps[nActualLocation].RefId, new List<String> { dependency.assetId.ToString() });
                            }
                        }
                        else
                        {
                            nMaps.Add(nActualLocation, actualFrDependency);
                        }
                    }
                }

                // The duplicate map is persisted in a named stream inside the scene file so
                // UpdateReferences can move the hidden duplicates along with their reported
                // reference. An empty map is written only over an earlier one, which it replaces.
                MaxFileInterface.GetDataStreamLength(nFileName, DuplicatedRefStreamName, out uint storedMapLength);
                if (duplicatedRefsDic.Count() > 0 || storedMapLength > 0)
                {
                    string json = JsonConvert.SerializeObject(duplicatedRefsDic);
                    // The returned status is only logged. A failed write does not change the
                    // result.
                    int stt = MaxFileInterface.WriteDataToStream(nFileName, DuplicatedRefStreamName, json);
                    Logger.Log($"WriteDataToStream {stt} { nFileName} | {DuplicatedRefStreamName}: {json}");
                }

                // On success there is no exception and the last argument is true. The catch path
                // passes false.
                return new GetReferencesResult(nMaps.Values.ToArray(), providerPropertiesResult.ToArray(), null, true);
            }
            catch (Exception ex)
            {
                Logger.Log($"ReferenceProvider.GetReferences e={ex}");
                // The caller only sees ConvertException's generic message. The original exception
                // text goes to the log alone.
                return new GetReferencesResult(Array.Empty<FileReference>(), Array.Empty<ProviderPropertyResult>(), ConvertException(ex), false);
            }
        }

        /// <summary>
        /// Turns any failure into one of two messages. File-format errors from the file utilities,
        /// recognized by MFU_E_NOTMAXFILE or MFU_E_NOTSTORAGEFILE in the message, become "Invalid
        /// file signature"; everything else becomes "Unable to gather references".
        /// </summary>
        private Exception ConvertException(Exception e)
        {
            if (e.Message != null)
            {
                if (e.Message.Contains("MFU_E_NOTMAXFILE") || e.Message.Contains("MFU_E_NOTSTORAGEFILE"))
                {
                    return new Exception("Invalid file signature");
                }
            }

            return new Exception("Unable to gather references");
        }

        /// <summary>
        /// Applies new paths to the requested dependencies and their hidden duplicates, then writes
        /// the complete list back in one call. A throw inside the loop stops the method before
        /// anything is written to the file.
        /// </summary>
        public override UpdateReferencesResult UpdateReferences(SourceFile file, FileReferenceIn[] references, ProviderPropertyManagerInstance propertyManagerInstance)
        {
            try
            {
                uint length;
                MaxFileInterface.GetDataStreamLength(file.FileName, DuplicatedRefStreamName, out length);
                // The stream length only sets the builder's initial capacity.
                StringBuilder jsonSb = new StringBuilder((int)length);
                MaxFileInterface.GetDataFromStream(file.FileName, DuplicatedRefStreamName, jsonSb);
                // An empty stream makes Json.NET return null, which the null check in the loop
                // allows for. Duplicates are known only if an earlier GetReferences on this file
                // stored them.
                Dictionary<string, List<string>> duplicatedRefsDic = JsonConvert.DeserializeObject<Dictionary<string, List<string>>>(jsonSb.ToString());

                Logger.Log($"ReferenceProvider.UpdateReferences file={file.FileName} UpdateToReferences={ToString(references)}");

                // ToDictionary throws on a repeated RefId, so a request that names one reference
                // twice fails as a whole. The dictionary also records which dependencies are
                // already handled.
                Dictionary<String, FileReferenceIn> nReferenceMaps = references.ToDictionary(item => item.RefId);
                String nFileName = GetNormalizedPath(file.FileName);
                ExternalDependency[] dependencies = MaxFileInterface.GetExternalDependencies(nFileName);
                // Keys use the same assetId string form as the RefIds that GetReferences hands
                // out.
                Dictionary<String, ExternalDependency> nStorageMaps = dependencies.ToDictionary(item => item.assetId.ToString());

                // Collects every dependency to write back: updated ones first, then their
                // duplicates, then all untouched ones.
                List<ExternalDependency> dependenciesToUpdateOnFile = new List<ExternalDependency>(dependencies.Length);

                // List of updated reference
                List<UpdatedFileReference> updatedReferences = new List<UpdatedFileReference>();

                foreach (var reference in references)
                {
                    // An unknown RefId aborts the whole update before the file is touched.
                    if (!nStorageMaps.ContainsKey(reference.RefId))
                    {
                        throw new Exception("Trying to update a reference that does not exist");
                    }

                    ExternalDependency dependency = nStorageMaps[reference.RefId];
                    
                    String resultMessage = String.Format("refId={0} updated from {1} to {2}", dependency.assetId, dependency.fileName, reference.Path);
                    // The stored name and the resolved name both get the new path.
                    dependency.fileName = reference.Path;
                    dependency.resolvedFileName = reference.Path;
                    // Only explicitly requested references are reported. Duplicates moved along
                    // with them do not appear in the result.
                    updatedReferences.Add(new UpdatedFileReference(GetFileReference(dependency.assetId.ToString(), dependency.resolvedFileName, dependency.fileName), FileState.Updated, resultMessage, null));

                    dependenciesToUpdateOnFile.Add(dependency);

                    // For example, with the stored map {"1": ["7"]} and a request that moves RefId
                    // 1 to d:/new/wood.png, dependency 7 receives the same path.
                    if (duplicatedRefsDic != null && duplicatedRefsDic.Keys.Contains(reference.RefId))
                    {
                        foreach (var dupRefId in duplicatedRefsDic[reference.RefId])
                        {
                            // If an id in the map no longer exists in the file, this lookup throws
                            // KeyNotFoundException and the update fails.
                            ExternalDependency dependencyDuplicated = nStorageMaps[dupRefId];
                            resultMessage = String.Format("refId={0} updated from {1} to {2}", dependencyDuplicated.assetId, dependencyDuplicated.fileName, reference.Path);
                            dependencyDuplicated.fileName = reference.Path;
                            dependencyDuplicated.resolvedFileName = reference.Path;
                            dependenciesToUpdateOnFile.Add(dependencyDuplicated);

                            // Registering the duplicate stops the final loop from adding it a
                            // second time. If the request also named this id explicitly, Add
                            // throws and the update fails.
                            nReferenceMaps.Add(dependencyDuplicated.assetId.ToString(), new FileReferenceIn(dependencyDuplicated.assetId.ToString(), dependencyDuplicated.fileName, null));
                        }
                    }
                }

                // Appends the unchanged dependencies so the written list contains every dependency
                // from the file.
                foreach (var dependency in dependencies)
                {
                    if (!nReferenceMaps.ContainsKey(dependency.assetId.ToString()))
                    {
                        dependenciesToUpdateOnFile.Add(dependency);
                    }
                }

                MaxFileInterface.UpdateExternalDependencies(nFileName, dependenciesToUpdateOnFile.ToArray());

                Logger.Log($"ReferenceProvider.UpdateReferences file={nFileName} references updated to={ToString(dependenciesToUpdateOnFile.ToArray())}");
                return new UpdateReferencesResult(updatedReferences.ToArray(), Array.Empty<ProviderPropertyResult>(), null);
            }
            catch (Exception ex)
            {
                Logger.Log($"ReferenceProvider.UpdateReferences e={ex}");
                // Errors go through ConvertException, so an unknown RefId surfaces as "Unable to
                // gather references".
                return new UpdateReferencesResult(Array.Empty<UpdatedFileReference>(), Array.Empty<ProviderPropertyResult>(), ConvertException(ex));
            }
        }

        /// <summary>
        /// Builds a comparison key. An absolute path becomes a lowercase local path with forward
        /// slashes, so C:\Scenes\Main.max gives c:/scenes/main.max. A relative path is only
        /// lowercased and keeps its backslashes, so it never matches an absolute key.
        /// </summary>
        private string GetNormalizedPath(String path)
        {
            var uri = new Uri(path, UriKind.RelativeOrAbsolute);

            if (uri.IsAbsoluteUri)
            {
                return uri.LocalPath.ToLower().Replace("\\", "/");
            }
            else
            {
                return path.ToLower();
            }
        }

        /// <summary>
        /// Names the stream inside the scene file that holds the duplicate map. GetReferences
        /// writes it and UpdateReferences reads it, so both must use the same name.
        /// </summary>
        private String DuplicatedRefStreamName => "MaxFOPInternalStream";

        /// <summary>
        /// Check if a file exists
        /// </summary>
        public virtual bool DoFileExist(string filePath)
        {
            // Every existence probe in GetActualLocation goes through this virtual method, so a
            // subclass can replace the file-system check.
            return File.Exists(filePath);
        }

        /// <summary>
        /// Combine a base path with a relative path
        /// </summary>
        public string CombinePath(string basePath, string relativePath)
        {
            // Path.Combine returns relativePath unchanged when it is rooted, and the Uri round
            // trip collapses .. segments: c:\proj with ..\maps\a.png gives c:\maps\a.png. If the
            // combined path is not absolute, Uri throws UriFormatException.
            Uri combinedUri = new Uri(Path.Combine(basePath, relativePath));
            return combinedUri.LocalPath;
        }

        private FileReference GetFileReference(string refId, string path, string StoredPath)
        {
            // Path is where the file was found and StoredPath is the name as written in the scene
            // file. Every reference is marked as updatable.
            return new FileReference(refId, path, StoredPath, UpdateSupport.True, null);
        }

        /// <summary>
        /// Logging helpers that join entries with |. A null array prints the text null.
        /// </summary>
        private static String ToString(ExternalDependency[] externalDependencies)
        {
            if (externalDependencies == null)
            {
                return "null";
            }

            StringBuilder stringBuilder = new StringBuilder();

            foreach (var e in externalDependencies)
            {
                _ = stringBuilder.Append(e.ToString() + "|");
            }

            return stringBuilder.ToString();
        }

        private static String ToString(FileReferenceIn[] fileReferences)
        {
            if (fileReferences == null)
            {
                return "null";
            }

            StringBuilder stringBuilder = new StringBuilder();

            foreach (var f in fileReferences)
            {
                // A missing ProviderId prints nothing after its label.
                _ = stringBuilder.Append("ProviderId : " + (f.ProviderId.HasValue ? f.ProviderId.Value.ToString() : "") + ", " +
                    "ReferenceId : " + f.RefId + ", " +
                    "Path : " + f.Path + "|");
            }

            return stringBuilder.ToString();
        }

        private String FindMaxProjectFileInDirectory(String directory)
        {
            // Searches only this directory, not its subfolders. With several .mxp files the first
            // entry returned wins, in whatever order the file system lists them.
            String[] mxpFiles = Directory.GetFiles(directory, "*.mxp");

            if (mxpFiles.Length > 0)
            {
                return mxpFiles[0];
            }

            return null;
        }

        private String FindMaxProjectFileInParentDirectories(String masterDirectory)
        {
            // Walks from the scene's folder up to the root, so the nearest project file wins.
            // Returns null if none is found.
            DirectoryInfo parentDirInfo = new DirectoryInfo(masterDirectory);

            do
            {
                String file = FindMaxProjectFileInDirectory(parentDirInfo.FullName);

                if (file != null)
                {
                    return file;
                }

                parentDirInfo = parentDirInfo.Parent;
            }
            while (parentDirInfo != null);

            return null;
        }

        /// <summary>
        /// Tries candidate locations in a fixed order and returns the first one that exists, so
        /// reordering the cases changes which file wins when several match. Every result keeps the
        /// stored fileName as StoredPath. Throws FileNotFoundException when no candidate exists.
        /// </summary>
        private FileReference GetActualLocation(String masterMaxFile, ExternalDependency dependency)
        {
            // An empty stored name skips straight to the resolved-name check in case 8.
            if (!String.IsNullOrEmpty(dependency.fileName))
            {
                Boolean isPathRooted = Path.IsPathRooted(dependency.fileName);
                String masterDir = Path.GetDirectoryName(masterMaxFile);
                String basename = Path.GetFileName(dependency.fileName);

                // Case 1 - Path is rooted and file exists
                if (isPathRooted && DoFileExist(dependency.fileName))
                {
                    return GetFileReference(dependency.assetId.ToString(), dependency.fileName, dependency.fileName);
                }

                // Case for mxp project file
                string path;
                // The project lookup runs even for rooted names, because case 6 searches the
                // project folders for the bare file name.
                String projectFile = FindMaxProjectFileInParentDirectories(masterDir);
                // Path.GetDirectoryName(null) yields null, so projectDir is null when there is no
                // project file. It is used only when projectFile is non-null.
                String projectDir = Path.GetDirectoryName(projectFile);

                // For scene c:/jobs/a/scene.max, project c:/jobs/p.mxp and stored name
                // maps\wood.png, cases 2, 3 and 4 probe c:\jobs\maps\wood.png, then
                // c:\jobs\a\maps\wood.png, then c:\jobs\a\wood.png.
                if (!isPathRooted)
                {
                    if (projectFile != null)
                    {
                        // Case 2 - Path is relative and file exists relatively to project file
                        path = CombinePath(projectDir, dependency.fileName);

                        if (DoFileExist(path))
                        {
                            return GetFileReference(dependency.assetId.ToString(), path, dependency.fileName);
                        }
                    }

                    // Case 3 - Path is relative and file exists relatively to master max file
                    path = CombinePath(masterDir, dependency.fileName);

                    if (DoFileExist(path))
                    {
                        return GetFileReference(dependency.assetId.ToString(), path, dependency.fileName);
                    }
                }

                // Case 4 - Path is rooted or relative and basename file exists in master dir
                path = CombinePath(masterDir, basename);

                if (DoFileExist(path))
                {
                    return GetFileReference(dependency.assetId.ToString(), path, dependency.fileName);
                }

                if (projectFile != null)
                {
                    IniParser.FileIniDataParser fileParser = new IniParser.FileIniDataParser();
                    IniParser.Model.IniData projectData = fileParser.ReadFile(projectFile);

                    // Every key of every section in the project file is treated as a folder and
                    // scanned in file order. Relative values are taken from the project folder.
                    foreach (var section in projectData.Sections)
                    {
                        foreach (var key in section.Keys)
                        {
                            String curDir;

                            if (Path.IsPathRooted(key.Value))
                            {
                                curDir = key.Value;
                            }
                            else
                            {
                                curDir = CombinePath(projectDir, key.Value);
                            }

                            // For each folder, the full relative name (case 5) is tried before the
                            // bare file name (case 6).
                            if (!isPathRooted)
                            {
                                // Case 5 - Path is relative and file exists relatively to project directories
                                path = CombinePath(curDir, dependency.fileName);

                                if (DoFileExist(path))
                                {
                                    return GetFileReference(dependency.assetId.ToString(), path, dependency.fileName);
                                }
                            }

                            // Case 6 - Path is rooted or relative and basename exists relatively to project directories
                            path = CombinePath(curDir, basename);

                            if (DoFileExist(path))
                            {
                                return GetFileReference(dependency.assetId.ToString(), path, dependency.fileName);
                            }
                        }
                    }
                }

                // The recursive walk leaves out masterDir itself, which case 4 already checked. If
                // a folder is inaccessible, GetDirectories throws an exception that is not
                // FileNotFoundException, so the whole lookup fails.
                foreach (var subMasterDir in Directory.GetDirectories(masterDir, "*", SearchOption.AllDirectories))
                {
                    // Case 7 - Path is rooted or relative and basename exists recursively in master directory
                    path = CombinePath(subMasterDir, basename);

                    if (DoFileExist(path))
                    {
                        return GetFileReference(dependency.assetId.ToString(), path, dependency.fileName);
                    }
                }
            }

            // Case 8 - Resolved file exists
            if (!String.IsNullOrEmpty(dependency.resolvedFileName) && DoFileExist(dependency.resolvedFileName))
            {
                return GetFileReference(dependency.assetId.ToString(), dependency.resolvedFileName, dependency.fileName);
            }

            // Case 9 - This dependencie cannot be resolved
            throw new FileNotFoundException();
        }
    }
}
