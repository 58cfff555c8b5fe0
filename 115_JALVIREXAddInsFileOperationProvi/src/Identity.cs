using System;

namespace JALVIREX.AddIns.FileOperationProviders.FeatureCAM
{
    /// <summary>
    /// The provider's identity, the one the host knows the FeatureCAM provider by.
    /// </summary>
    internal static class Identity
    {
        public static readonly Guid ProviderId = new Guid("b54ff45e-3fd5-4187-9c91-708510e3d3c0");
    }
}
