using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CloudFileApi.ExtensionMethods;
using Vanara.PInvoke;

namespace CloudFileApi.Utilities;

/// <summary>Builds the native create info of a placeholder.</summary>
public interface IPlaceholderBuilder : IDisposable
{
    CldApi.CF_PLACEHOLDER_CREATE_INFO GenerateNativePlaceholderCreateInfo( IPlaceholderMetadata placeholderInfo, FileFlagsAndAttributes attributes = 0, bool forceInSync = false );
}
