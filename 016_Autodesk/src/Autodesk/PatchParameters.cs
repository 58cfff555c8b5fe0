/*
 * Two plain holders of public fields carry paths and options, one for applying a patch and one for
 * creating it, with no validation or behaviour.
 */
namespace Autodesk
{
    public class ApplyPatchParameters
    {
        public string OutputFilePath;
        public string PatchFilePath;
        public System.IO.FileInfo[] SourceFiles;
        public string TempExtractionPath;
    }

    public class CreatePatchParameters
    {
        public string DerivativeFilePath;
        public string[] SignatureFilePaths;
        public string PatchFilePath;
        /// <summary>
        /// Defaults to 1, the only field here with an initializer; every other field starts as null
        /// or false.
        /// </summary>
        public int FileBufferSizeInMB = 1;
        public bool Destructive;
        public string TempFolderPath;
    }
}
