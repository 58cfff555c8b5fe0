using Autodesk.Common.IO;

namespace Melvitia.Applications.Tray.ApplicationMonitor.Models.TitleAlgorithms
{
  /// <summary>
  /// abstract TitleAlgorithm
  /// </summary>
  public abstract class TitleAlgorithm
  {
    #region fields
    protected TitleAlgorithm()
    {
      // With no explicit setting, titles are matched both with and without the file extension.
      FileExtensionsInTitle = FileExtensionsVisibility.Both;
    }

    protected TitleAlgorithm(FileExtensionsVisibility fileExtensionsInTitle)
    {
      FileExtensionsInTitle = fileExtensionsInTitle;
    }
    #endregion

    #region properties

    /// <summary>
    /// Get if file extensions are shown for this title algorithm
    /// </summary>
    public FileExtensionsVisibility FileExtensionsInTitle { get; }
    #endregion

    /// <summary>
    /// Check if the title is for the passed in file path
    /// </summary>
    public abstract bool DoesFileMatchTitle(FilePath fullFilePath, string title);
  }
}
