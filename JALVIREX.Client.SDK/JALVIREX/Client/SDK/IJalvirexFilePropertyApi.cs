using System.Collections.Generic;
using JALVIREX.Service.Contracts;

namespace JALVIREX.Client.SDK
{
    /// <summary>Reading and writing the properties of a file.</summary>
    public interface IJalvirexFilePropertyApi
    {
        GetFilePropertiesResult GetFileProperties(string file, IDictionary<string, string> properties);

        UpdateFilePropertiesResult UpdateFileProperties(string file, IEnumerable<FilePropertyIn> propertiesToBeUpdated, IDictionary<string, string> properties);
    }
}
