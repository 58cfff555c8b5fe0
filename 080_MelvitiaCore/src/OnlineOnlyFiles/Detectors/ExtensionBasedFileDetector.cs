using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.IO;

namespace Melvitia.Core.OnlineOnlyFiles.Detectors;

/// <summary>
/// Checks whether a file path has one of the configured file extensions.
/// </summary>
public sealed class ExtensionBasedFileDetector : IOnlineOnlyFileDetector
{
    private readonly ExtensionBasedFileDetectorConfig _config;

    public ExtensionBasedFileDetector(ExtensionBasedFileDetectorConfig config)
    {
        _config = config ?? throw new ArgumentNullException(nameof(config));
    }

    /// <inheritdoc />
    public bool IsOnlineOnlyFile(IFilePath filePath)
    {
        if (filePath is null)
            return false;

        var extension = filePath.GetFileExtension();

        // Comparison is case-insensitive, so ".fusiondesign" matches ".FusionDesign". Files
        // without an extension never match.
        return !string.IsNullOrEmpty(extension)
            && _config.Extensions.Contains(extension);
    }
}

/// <summary>
/// Configuration for <see cref="ExtensionBasedFileDetector"/>.
/// </summary>
public class ExtensionBasedFileDetectorConfig
{
    public ExtensionBasedFileDetectorConfig(IEnumerable<string> extensions)
    {
        // The extensions are copied into a new set at construction, so later changes to the source
        // sequence are not seen.
        Extensions = new(extensions ?? throw new ArgumentNullException(nameof(extensions)), StringComparer.OrdinalIgnoreCase);
    }

    public HashSet<string> Extensions { get; }
}

/// <summary>
/// Default configuration for <see cref="ExtensionBasedFileDetector"/>. Provides defaults from Fusion and Electronics file types.
/// </summary>
public sealed class DefaultExtensionBasedFileDetectorConfig : ExtensionBasedFileDetectorConfig
{
    /// <summary>
    /// Entries include the leading dot because they are compared against the value from
    /// GetFileExtension.
    /// </summary>
    private static readonly string[] DefaultExtensions =
    {
        // Fusion
        ".FusionDrawing",
        ".FusionDrawingTemplate",
        ".FusionDesign",
        // Electronics
        ".ElectronicsBoard",
        ".ElectronicsSchematic",
        ".ElectronicsDesign"
    };

    public DefaultExtensionBasedFileDetectorConfig() : base(DefaultExtensions)
    {}
}
