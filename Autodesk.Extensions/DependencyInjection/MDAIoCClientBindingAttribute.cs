using System;

namespace Autodesk.Extensions.DependencyInjection
{
    /// <summary>
    /// Tells the container which named HTTP client to pass for a constructor parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class MDAIoCClientBindingAttribute : Attribute
    {
        public string HttpClientName { get; set; }
    }
}
