using System;
using System.IO;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.ApplicationMonitor.Models.TitleAlgorithms
{
  public class StartsWithTitleAlgorithm : TitleAlgorithm
  {
    public StartsWithTitleAlgorithm()
    {
    }

    public StartsWithTitleAlgorithm(FileExtensionsVisibility fileExtensionsInTitle) : base(fileExtensionsInTitle)
    {
    }

    /// <summary>
    /// Same Shown-then-Hidden order as the exact algorithm, but the title only has to begin with
    /// the name followed by a space or '*'.
    /// </summary>
    public override bool DoesFileMatchTitle(FilePath fullFilePath, string title)
    {
      var fileInfo        = new FileInfo(fullFilePath.Value);
      var fileNameWithExt = fileInfo.Name;
      var matchFound      = false;

      // look for a match by comparing the filename with the title using the different start cases (with ext)
      if (FileExtensionsInTitle == FileExtensionsVisibility.Both || FileExtensionsInTitle == FileExtensionsVisibility.Shown)
      {
        matchFound = MatchTitleWithParts(fileNameWithExt, title);
      }

      // look for a match by comparing the filename with the title using the different start cases (without ext)
      if (!matchFound && (FileExtensionsInTitle == FileExtensionsVisibility.Both || FileExtensionsInTitle == FileExtensionsVisibility.Hidden))
      {
        if (!string.IsNullOrEmpty(fileInfo.Extension))
        {
          fileNameWithExt = fileNameWithExt.Substring(0, fileNameWithExt.Length - fileInfo.Extension.Length);
        }
        matchFound = MatchTitleWithParts(fileNameWithExt, title);
      }

      return matchFound;
    }

    private static bool MatchTitleWithParts(string fileName, string title)
    {
      // Some applications, such as Excel, do not include the entire file name with extension on the title bar.  Rather they substitute
      // terminating characters for the filename to be seen.  The terminating characters we have found so far have been '*' and ' '.
      // For instance, the title bar of largefile.xslx will read:  largefile*.  Empirical findings have also concluded that when these
      // terminating characters are included, it is ALWAYS the case that the file extension is missing  (largefile* -> not largefile.xlsx).
      // (I verified this by creating a 1-character file name (z.xlsx), putting ONLY *'s in its filename, and the title 
      // read 100 *'s followed by " - Excel") We will consider this to be a case for monitoring cells that (ONLY) begin with a filename.

      return Array.Exists(new[] { " ", "*" }, part => title.StartsWith(fileName + part, StringComparison.OrdinalIgnoreCase));
    }
  }
}
