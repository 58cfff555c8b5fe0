using System.Collections.Generic;
using Common.ManagedUtils;
using Common.ManagedUtils.PropertyUtil;

namespace OutlookMsgPropertyMgr
{
    public interface IFilePropertyMgr
    {
        /// <summary>
        /// Adds the properties of the saved message <paramref name="fileName"/> to <paramref name="properties"/>.
        /// </summary>
        ResultStatus GetFileProperties(string fileName, List<IFilePropertyData> properties);
    }
}
