/*
 * Turns six boolean provider properties into an immutable settings object that the type filters
 * and the reference factory consult. Nothing is cached: every CreateDependencySettings call reads
 * all six properties again. Callers that ask once per xref therefore see whatever values the
 * property manager holds at that moment, at the cost of six lookups per call.
 */
using DBXEngineWrapper;
using JALVIREX.Addins.FileServices.Common.DbxUtils;
using JALVIREX.Providers.Contracts.SDK;
using JALVIREX.SDK.Common;

namespace JALVIREX.AddIns.SupportingProjects.AutoCAD.XrefDumper;

internal interface IDependencySettingsFactory
{
    IDependencySettings CreateDependencySettings(IProviderPropertyManager PropertyManagerInstance);
}

internal sealed class DependencySettingsFactory : IDependencySettingsFactory
{
    /// <summary>
    /// Each named argument maps one DbxPropertyNames key to the matching settings flag. The order
    /// of the calls does not matter because the values are only read, and GetPropertyAsBool alone
    /// decides what an absent property becomes.
    /// </summary>
    public IDependencySettings CreateDependencySettings(IProviderPropertyManager PropertyManagerInstance)
    {
        return new DependencySettings(IncludeFontFiles: PropertyManagerInstance.GetPropertyAsBool(DbxPropertyNames.IncludeFontFiles),
            IncludePlotFiles: PropertyManagerInstance.GetPropertyAsBool(DbxPropertyNames.IncludePlotFiles),
            IncludePhotoMetricFiles : PropertyManagerInstance.GetPropertyAsBool(DbxPropertyNames.IncludePhotoMetricFiles),
            IncludeMaterialTextureFiles: PropertyManagerInstance.GetPropertyAsBool(DbxPropertyNames.IncludeMaterialTextureFiles),
            UseStoredPaths: PropertyManagerInstance.GetPropertyAsBool(DbxPropertyNames.UseStoredPaths),
            IncludeReferenceMetadata: PropertyManagerInstance.GetPropertyAsBool(DbxPropertyNames.IncludeReferenceMetadata));
    }

    /// <summary>
    /// Private, so callers only see it through IDependencySettings. As a record it compares by
    /// value, so two settings built from the same six flags are equal. Its init-only properties
    /// allow a modified copy through a with expression but no change after construction.
    /// </summary>
    private record DependencySettings : IDependencySettings
    {
        public DependencySettings(bool IncludeFontFiles, bool IncludePlotFiles, bool IncludePhotoMetricFiles, bool IncludeMaterialTextureFiles,
            bool UseStoredPaths, bool IncludeReferenceMetadata)
        {
            this.IncludeFontFiles            = IncludeFontFiles;
            this.IncludePlotFiles            = IncludePlotFiles;
            this.IncludePhotoMetricFiles     = IncludePhotoMetricFiles;
            this.IncludeMaterialTextureFiles = IncludeMaterialTextureFiles;
            this.UseStoredPaths              = UseStoredPaths;
            this.IncludeReferenceMetadata    = IncludeReferenceMetadata;
        }

        public bool IncludeFontFiles            { get; init; }
        public bool IncludePlotFiles            { get; init; }
        public bool IncludePhotoMetricFiles     { get; init; }
        public bool IncludeMaterialTextureFiles { get; init; }
        public bool UseStoredPaths              { get; init; }
        public bool IncludeReferenceMetadata    { get; init; }

        /// <summary>
        /// Lets a caller unpack all six flags positionally, in the same order as the constructor
        /// parameters.
        /// </summary>
        public void Deconstruct(out bool IncludeFontFiles, out bool IncludePlotFiles, out bool IncludePhotoMetricFiles, out bool IncludeMaterialTextureFiles,
            out bool UseStoredPaths, out bool IncludeReferenceMetadata)
        {
            IncludeFontFiles            = this.IncludeFontFiles;
            IncludePlotFiles            = this.IncludePlotFiles;
            IncludePhotoMetricFiles     = this.IncludePhotoMetricFiles;
            IncludeMaterialTextureFiles = this.IncludeMaterialTextureFiles;
            UseStoredPaths              = this.UseStoredPaths;
            IncludeReferenceMetadata    = this.IncludeReferenceMetadata;
        }
    }
}
