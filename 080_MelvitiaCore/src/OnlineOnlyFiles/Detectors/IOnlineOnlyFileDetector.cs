/*
 * Tells whether a file path refers to an online-only file.
 */
using Autodesk.Common.IO;

namespace Melvitia.Core.OnlineOnlyFiles.Detectors
{
	public interface IOnlineOnlyFileDetector
	{
		bool IsOnlineOnlyFile(IFilePath filePath);
	}
}
