using Autodesk.Common.IO;
using System.IO;

namespace Melvitia.Core.Utils
{
	/// <summary>
	/// This class provides various utility methods for use with
	/// our jobs
	/// </summary>
	public static class JobUtils
	{
		/// <summary>
		/// Returns the file or folder name for the specified JobType
		/// and FileSystemPath
		/// </summary>
		/// <param name="jobType">The type of the job</param>
		/// <param name="fileSystemPath">A file system path</param>
		/// <returns></returns>
		public static string GetFileOrFolderName(JobProcessor.JobType jobType, FileSystemPath fileSystemPath)
		{
			switch (jobType)
			{
				case JobProcessor.JobType.CreateFile:
				case JobProcessor.JobType.DeleteFile:
				case JobProcessor.JobType.MoveFile:
				case JobProcessor.JobType.UpdateFile:
					// FileInfo and DirectoryInfo only split the path text here; the item need not
					// exist.
					return new FileInfo(fileSystemPath.Value).Name;

				case JobProcessor.JobType.CreateFolder:
				case JobProcessor.JobType.DeleteFolder:
				case JobProcessor.JobType.MoveFolder:
					return new DirectoryInfo(fileSystemPath.Value).Name;

				case JobProcessor.JobType.Test:
					return "Test Path";

				// Job types not listed, including new ones, give the fixed "Undefined" label
				// instead of throwing.
				default:
					return "Undefined";
			}
		}
	}
}
