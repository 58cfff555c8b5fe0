using Autodesk.Common.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>An icon in a file: the file and, for a file holding several icons, the icon's index.</summary>
public interface IIconFile
{
    FilePath FullPath { get; }

    int? Index { get; }
}
