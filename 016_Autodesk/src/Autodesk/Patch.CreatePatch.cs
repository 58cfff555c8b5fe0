using System;
using Autodesk.Model.Results;

namespace Autodesk
{
    public partial class Patch
    {
        /// <summary>
        /// Single-worker patch creation: rolls the whole derivative file in one pass against the
        /// signatures. The pre/post process recorded in the signatures must be the one asked for.
        /// </summary>
        public Result CreatePatch(String DerivativeFilePath, String[] SignatureFilePaths, String PatchFilePath, Int32 FileBufferSizeInMegs = 1, Boolean Destructive = false, String TempFolderPath = "", Boolean LoadIntoMemory = true, Signature.CompressionLevelEnum CompressionLevel = Signature.CompressionLevelEnum.Level6, Signature.PrePostProcess Process = Signature.PrePostProcess.None)
        {
            if (Process != Signature.PrePostProcess.None)
            {
                foreach (var strSignatureFilePath in SignatureFilePaths)
                {
                    var objSignature = new Signature();
                    var objResult = objSignature.ImportSignature(strSignatureFilePath, TempFolderPath);
                    if (objResult.Code < 0)
                    {
                        return objResult;
                    }
                    if (objSignature.Process != Process)
                    {
                        return new Result { Code = -1, Description = "Signature was not created with the requested preprocess step." };
                    }
                }
            }
            return CreatePatchMT(DerivativeFilePath, SignatureFilePaths, PatchFilePath, 1, FileBufferSizeInMegs, Destructive, TempFolderPath, LoadIntoMemory, CompressionLevel);
        }
    }
}
