/*
 * Decides whether a window title names a file exactly, ignoring case. It compares the title with
 * the file name including its extension, without it, or both, as FileExtensionsInTitle allows.
 */
using System;
using System.IO;
using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.ApplicationMonitor.Models.TitleAlgorithms
{
  public class ExactMatchTitleAlgorithm : TitleAlgorithm
  {
    public ExactMatchTitleAlgorithm()
    {
    }

    public ExactMatchTitleAlgorithm(FileExtensionsVisibility fileExtensionsInTitle) : base(fileExtensionsInTitle)
    {
    }

    public override bool DoesFileMatchTitle(FilePath fullFilePath, string title)
    {
      var fileInfo        = new FileInfo(fullFilePath.Value);
      var fileNameWithExt = fileInfo.Name;
      var matchFound      = false;

      if (FileExtensionsInTitle == FileExtensionsVisibility.Both || FileExtensionsInTitle == FileExtensionsVisibility.Shown)
      {
        matchFound = title.Equals(fileNameWithExt, StringComparison.OrdinalIgnoreCase);
      }

      // Under Both, the name without its extension is tried only after the full name has failed.
      // For C:\work\plan.dwg, the title "PLAN" fails against "plan.dwg" and then matches "plan".
      if (!matchFound && (FileExtensionsInTitle == FileExtensionsVisibility.Both || FileExtensionsInTitle == FileExtensionsVisibility.Hidden))
      {
        if (!string.IsNullOrEmpty(fileInfo.Extension))
        {
          fileNameWithExt = fileNameWithExt.Substring(0, fileNameWithExt.Length - fileInfo.Extension.Length);
        }

        matchFound = title.Equals(fileNameWithExt, StringComparison.OrdinalIgnoreCase);
      }

      return matchFound;
    }
  }
}
