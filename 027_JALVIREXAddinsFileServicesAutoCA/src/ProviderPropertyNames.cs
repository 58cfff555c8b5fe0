/*
 * Shared string keys for two AutoCAD file type provider properties, one to return the type and one
 * for its result.
 */
#nullable enable

namespace JALVIREX.Addins.FileServices.AutoCAD
{
    public static class ProviderPropertyNames
    {
        public static readonly string ReturnAutoCADFileType = "AutoCAD.FileType.Return";
        public static readonly string AutoCADFileTypeResult = "AutoCAD.FileType.Result";
    }
}
