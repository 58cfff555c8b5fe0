using System;
using System.Configuration;

namespace OSS_SDK
{
    /// <summary>
    /// Points the SDK's built-in hosts at another server: the app setting "OSS_SDK.Host" (or the
    /// environment variable OSS_SDK_HOST), such as http://127.0.0.1:5080, replaces the scheme, host
    /// and port of a built-in address and keeps its path. Without the setting the address is kept.
    /// </summary>
    internal static class HostSetting
    {
        internal static string Apply(string Address)
        {
            string Host = ConfigurationManager.AppSettings["OSS_SDK.Host"];
            if (String.IsNullOrEmpty(Host))
            {
                Host = Environment.GetEnvironmentVariable("OSS_SDK_HOST");
            }
            if (String.IsNullOrEmpty(Host))
            {
                return Address;
            }
            var Original = new Uri(Address);
            return Host.TrimEnd('/') + Original.PathAndQuery.TrimEnd('/');
        }
    }
}
