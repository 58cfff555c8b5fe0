using System;
using System.IO;
using Ionic.Zip;
using Autodesk.Runtime;
using Autodesk.Model.Results;
using System.Linq;
using System.Reflection;

namespace Autodesk
{
    /// <summary>
    /// Header fields written ahead of the block checksums; UseCompression records whether the
    /// signature body is compressed.
    /// </summary>
    public class SignatureHeader
    {
        public uint Version;
        public byte[] SHA1;
        public Int64 BlockSize;
        public Int64 StrongChecksumLength;
        public bool UseCompression;

        /// <summary>
        /// Parameters are stored as given; no check is made that BlockSize or StrongChecksumLength
        /// is positive.
        /// </summary>
        public SignatureHeader(byte[] SHA1ByteArray, Int64 BlockSize, Int64 StrongChecksumLength, bool UseCompression)
        {
            this.BlockSize = BlockSize;
            this.SHA1 = SHA1ByteArray;
            this.StrongChecksumLength = StrongChecksumLength;
            this.UseCompression = UseCompression;
        }

        /// <summary>
        /// Parameterless constructor leaves every field at its default, for callers that fill
        /// fields one by one.
        /// </summary>
        public SignatureHeader()
        {
        }
    }

    
	public class StrongChecksum
	{
        public byte[] Checksum;
		
		/// <summary>
		/// Keeps a reference to the given array rather than a copy, so later changes to that array
		/// show through Checksum.
		/// </summary>
		public void New(byte[] aryByte)
		{
			Checksum = aryByte;
		}
	}

  

    /// <summary>
    /// Static entry points that turn negative result codes into a false return plus an error
    /// message.
    /// </summary>
    public class Wrapper
    {
        /// <summary>
		/// This function will create a signature file by getting the SHA1 of the original file internally.
		/// InputFilePath - path of the orginal file which acts as a base for Patch
		/// OutputFilePath - incremental signature file path
		/// BlockSize - break the file into checksum chunks of this block size.
		/// SignatureVersion = Versions for inserting header contains all SHA1 and BlockSize.
		/// ProcessType = PreProcess or PostProcess flags. 
		/// PreProcess flag to be used with non-compressed and non-zero filled files.
		/// PostProcess flag to be used with zero filled compressed files.
		/// Default is None. 
		/// </summary>
        public static bool CreateSignature(string InputFilePath, string OutputFilePath, Int64 BlockSize, ref string ErrorMessage, string TempFolderPath = "", int SignatureVersion = 0, Signature.PrePostProcess ProcessType = Signature.PrePostProcess.None)
        {
            bool sucess = true;
            // The base file's SHA1 is read as a hex string and turned into bytes, so the signature
            // is tied to this exact file content.
            byte[] aryByte = CommonFunctions.HexStringToByteArray(CommonFunctions.GetFileSHA1(InputFilePath));

            // Fixed arguments: 8 and compression Level6 are passed for every signature made
            // through this entry point.
            Signature SignatureInstance = new Signature(InputFilePath, aryByte, BlockSize, OutputFilePath, 8, Signature.CompressionLevelEnum.Level6, TempFolderPath, SignatureVersion, ProcessType);

            CreateChecksumResult result = SignatureInstance.CreateSignature(true);
            // Only a negative code counts as failure; zero and positive codes return true and
            // leave ErrorMessage untouched.
            if (result.Code < 0)
            {
                sucess = false;
                ErrorMessage = result.Description;
            }

            return sucess;
        }

        /// <summary>
		/// This function will create a patch file based  on the above parameters
		/// DerivativeFilePath - modified input file to be compared with signature file
		/// SignatureFilePath - Input signature file to be compared on the basis of block size
		/// OutputPatchFilePath - output patch which will contain patch header info and changed blocks of the file. 
		/// FileSizeInMB - allowed file size in MB
		/// Destructive - This flag is to check the usage of the input deriative file as a temporary usage for files which will be deleted later
		/// TempFolderPath -  to keep intermediary files during the process of compression and encryption etc.
		/// This will happen if the file size is more than the allowed File Size
		/// ProcessType = PreProcess or PostProcess flags. 
		/// PreProcess flag to be used with non-compressed and non-zero filled files.
		/// PostProcess flag to be used with zero filled compressed files.
		/// Default is None. 
		/// </summary>
        public static bool CreatePatch(string DerivativeFilePath, string SignatureFilePath,
            string OutputPatchFilePath, int FileSizeInMB, ref string ErrorMessage, bool Destructive = false,
            string TempFolderPath = "", Signature.PrePostProcess ProcessType = Signature.PrePostProcess.None)
        {
            Patch PatchInstance = new Patch();
            bool sucess = true;

            // Loading assembly for event handlers used in ZIP library
            if (!AppDomain.CurrentDomain.GetAssemblies().Contains(Assembly.GetAssembly(typeof(SignatureHeader))))
            {
                Assembly.Load(typeof(SignatureHeader).FullName);
            }

            // A single signature file is wrapped in an array because the patch call accepts
            // several signatures.
            Autodesk.Model.Results.Result result = PatchInstance.CreatePatch(DerivativeFilePath, new string[] { SignatureFilePath }, OutputPatchFilePath, FileSizeInMB, Destructive, TempFolderPath, true, Signature.CompressionLevelEnum.Level6, ProcessType);
            if (result.Code < 0)
            {
                sucess = false;
                ErrorMessage = result.Description;
            }

            return sucess;
        }
        /// <summary>
        /// This function will apply a patch file to the original file
        /// SourceFilePath - original file which will be patched
        /// PatchFilePath - patch input file
        /// OutputFilePath - Patched file of the original
        /// TempExtractionPath -  to keep intermediary files during the process of decompression and decryption etc.
        /// UsePreprocessedFile - flag to check if incremental is created with proper file sizes
        /// </summary>
        public static bool ApplyPatch(string SourceFilePath, string PatchFilePath, string OutputFilePath, ref string ErrorMessage, string TempExtractionPath = "", bool UsePreprocessedFile = false)
        {
            Patch PatchInstance = new Patch();
            bool sucess = true;
            // The source is passed by reference as an array, so the call may replace the FileInfo
            // entries it holds.
            FileInfo[] SourceFiles = new FileInfo[] { new FileInfo(SourceFilePath) };
            // Loading assembly for event handlers used in ZIP library
            if (!AppDomain.CurrentDomain.GetAssemblies().Contains(Assembly.GetAssembly(typeof(SignatureHeader))))
            {
                Assembly.Load(typeof(SignatureHeader).FullName);
            }

                // UsePreprocessedFile should match how the patch was made, for example with the
                // PreProcess flag.
                var result = PatchInstance.ApplyPatch(OutputFilePath, PatchFilePath, ref SourceFiles, TempExtractionPath, UsePreprocessedFile);
            if (result.Code < 0)
            {
                sucess = false;
                ErrorMessage = result.Description;
            }
            return sucess;
        }
    }
}
