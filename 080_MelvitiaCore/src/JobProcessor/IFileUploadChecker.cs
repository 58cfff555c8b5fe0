/*
 * Checks a file path before upload and throws if it is online-only.
 */
using Autodesk.Common.IO;

namespace Melvitia.Core.JobProcessor
{
	public interface IFileUploadChecker
	{
		void ThrowIfOnlineOnlyFile(IFilePath filePath);
	}
}
