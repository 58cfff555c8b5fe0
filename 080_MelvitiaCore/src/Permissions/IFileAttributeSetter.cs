/*
 * Sets or clears the read-only attribute on a local path.
 */
namespace Melvitia.Core.Permissions
{
	internal interface IFileAttributeSetter
	{
		void SetReadOnly(string localPath, bool isReadOnly);
	}
}
