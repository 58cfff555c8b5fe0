using System.Collections.Generic;
using JALVIREX.Core.Extensions.Services;
using JALVIREX.Service.Contracts;

namespace JALVIREX.Client.SDK
{
    /// <summary>File properties read and written through the core in this process.</summary>
    internal sealed class CoreFilePropertyApi : IJalvirexFilePropertyApi
    {
        private readonly FilePropertiesService m_Service = new FilePropertiesService();

        public GetFilePropertiesResult GetFileProperties(string file, IDictionary<string, string> properties)
            => m_Service.GetFileProperties(file, properties);

        public UpdateFilePropertiesResult UpdateFileProperties(string file, IEnumerable<FilePropertyIn> propertiesToBeUpdated, IDictionary<string, string> properties)
            => m_Service.UpdateFileProperties(file, propertiesToBeUpdated, properties);
    }
}
