/*
 * Decides whether an upload needs a project file and, if so, finds one. First it looks for a
 * source file that calls for a project. That is either a file whose extension is in the configured
 * list, or a .dwg file whose reference query reports one of two file-type values. If such a file
 * exists, it is handed to the injected IInventorProjectLocator instances in order, and the first
 * non-null answer wins. The returned pair separates "no project needed" (true, null) from "needed
 * but not found" (false, null).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Melvitia.Common.Contracts.Interfaces;
using JALVIREX.Service.Contracts;
using JALVIREX.Client.SDK;
using Melvitia.Server.Core.Utils;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.Implementations
{
   public sealed class InventorProjectResolver : IInventorProjectResolver
   {
      private readonly IJalvirexApi jalvirexApi;
      /// <summary>
      /// Locators are tried in the order the enumerable yields them. That order decides whether the
      /// workspace or the user prompt is consulted first.
      /// </summary>
      private readonly IEnumerable<IInventorProjectLocator> inventorProjectLocators;

      public InventorProjectResolver(IJalvirexApi jalvirexApi, IEnumerable<IInventorProjectLocator> inventorLocators)
      {
         this.jalvirexApi = jalvirexApi ?? throw new ArgumentNullException(nameof(jalvirexApi));
         inventorProjectLocators = inventorLocators ?? throw new ArgumentNullException(nameof(inventorLocators));
      }
      /// <summary>
      /// sourceFiles is walked more than once across the helpers, so it must yield the same items
      /// on every pass.
      /// </summary>
      public (bool success, FilePath projectFile) GetInventorProjectFile(
         IEnumerable<FilePath> sourceFiles, IntPtr parentWindowHandle)
      {
         FilePath sourceFile = FindFirstFileThatRequiresInventorProject(sourceFiles);

         if (sourceFile is null)
         {
            // Nothing needs a project, so the call counts as a success with no file to attach.
            return (true, null);
         }

         FilePath projectFile = LocateProjectFile(sourceFile, parentWindowHandle);

         if (projectFile is null)
         {
            // A project was required but no locator produced one. Callers get false so they can
            // stop the upload.
            return (false, null);
         }

         // Returns a new FilePath built from the located one instead of the locator's own
         // instance.
         return (true, new FilePath(projectFile));
      }

      private FilePath FindFirstFileThatRequiresInventorProject(IEnumerable<FilePath> sourceFiles)
      {
         var extensionsToPrompt = ConfigurationSettings
            .GetExtensionsRequiringProjectFile();

         // Configured extensions take priority over any .dwg file, even one earlier in the list.
         // Example: for [a.dwg, b.X], where X is configured, b.X is returned without querying
         // a.dwg.
         FilePath first = sourceFiles.FirstOrDefault(f =>
            extensionsToPrompt.Contains(Path.GetExtension(f)));

         if (first is not null)
         {
            return first;
         }

         const string dwgExt = ".dwg";

         // .dwg files are matched case-insensitively, so both ".DWG" and ".dwg" qualify.
         IEnumerable<FilePath> dwgFiles = sourceFiles.Where(f =>
            dwgExt.Equals(Path.GetExtension(f), StringComparison.OrdinalIgnoreCase));

         if (dwgFiles.Any())
         {
            // Queries .dwg files one at a time and stops at the first match, so later .dwg files
            // are never queried.
            FilePath dwgFile = dwgFiles.FirstOrDefault(file => DoesDwgRequireInventorProjectFile(file));
            
            if (dwgFile is not null)
            {
               return dwgFile;
            }
         }

         return null;
      }

      /// <summary>
      /// Makes a reference lookup through the JALVIREX API for a single file and inspects the
      /// result properties of every reference result.
      /// </summary>
      private bool DoesDwgRequireInventorProjectFile(FilePath file)
      {
         var propertiesDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
         {
            ["AutoCAD.MachineRegistryProductKey"] =
               "SOFTWARE\\Autodesk\\Melvitia\\JALVIREX\\Plugins\\Libraries\\RealDWG",
         };

         // Returns true if any result property named "AutoCAD.FileType.Result" carries either of
         // the two listed values, compared case-insensitively.
         return this.jalvirexApi
            .FileReferenceApi.GetReferences(file, propertiesDictionary)
            .GetFileReferencesMap.Select((frm) => frm.ReferenceResult)
            .SelectMany((GetReferencesResult rr) => rr.ResultPropertiesArray)
            .Where((rp) => rp.Name.Equals("AutoCAD.FileType.Result", StringComparison.InvariantCultureIgnoreCase))
            .Where((rp) => rp.Value.Equals("Inventor", StringComparison.InvariantCultureIgnoreCase) ||
                           rp.Value.Equals("AcadSynergy", StringComparison.InvariantCultureIgnoreCase))
            .Any();
      }

      /// <summary>
      /// Returns null only when every locator returned null, or when there are no locators at all.
      /// </summary>
      private FilePath LocateProjectFile(FilePath sourceFile, IntPtr parentWindowHandle)
      {
         foreach (var locator in inventorProjectLocators)
         {
            var projectFile = locator.LocateInventorProjectFile(sourceFile, parentWindowHandle);

            if (projectFile is not null)
            {
               return projectFile;
            }
         }

         return null;
      }
   }
}
