// Stand-in for IFilterWrapper.IFilterWrapper: the Windows IFilter filters it reads properties through are not on this system.
using System.IO;
using Common.ManagedUtils;
using Common.ManagedUtils.PropertyUtil;

namespace IFilterWrapper
{
    public class IFilterWrapper
    {
        private const int FilterNotFound = 1;
        private const int ObjectAccessError = 3;

        public IFilterWrapper(CommonManagedUtilsFactory factory)
        {
        }

        /// <summary>
        /// No property data: the error code says the file can't be opened (3) or that no filter is installed for it (1).
        /// </summary>
        public IFilePropertyData[] GetFileProperties(string fileName, out int errorCode)
        {
            errorCode = File.Exists(fileName) ? FilterNotFound : ObjectAccessError;
            return null;
        }
    }
}
