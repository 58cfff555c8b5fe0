// Stand-in for FBPWrapper.Contracts.IPropertyMgr: reads and writes the property sets of one open Inventor file.
using System.Collections.Generic;
using Common.ManagedUtils.PropertyUtil;

namespace FBPWrapper.Contracts
{
    public interface IPropertyMgr
    {
        OpenFileResult OpenFile(string fileName, bool readWrite);
        string[] GetPropertySetIds();
        IEnumerable<IFilePropertyData> GetFilePropertiesFromPropertySet(string propertySetId);
        bool WriteBack(IFilePropertyData property, bool mustExist);
        void Close();
    }
}
