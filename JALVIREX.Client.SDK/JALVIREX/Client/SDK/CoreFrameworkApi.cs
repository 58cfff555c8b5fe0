using JALVIREX.Core.Extensions.Services;

namespace JALVIREX.Client.SDK
{
    /// <summary>Cache switch of the core in this process.</summary>
    internal sealed class CoreFrameworkApi : IJalvirexFrameworkApi
    {
        private readonly JalvirexFrameworkService m_Service = new JalvirexFrameworkService();

        public bool IsCacheEnabled() => m_Service.IsCacheEnabled();

        public void EnableCache() => m_Service.EnableCache();

        public void DisableCache() => m_Service.DisableCache();
    }
}
