/*
 * Builds the dependency-settings and block-filter objects that the reference manager and the
 * property manager take as arguments.
 */
namespace DBXEngineWrapper
{
    public interface IDBXEngineWrapperFactory
    {
        public IDependencySettings CreateDependencySettings(bool incFonts, bool incPlots, bool incPhotoMetric, bool incMaterialTexture, bool useStoredPaths, bool includeReferenceMetadata);
        public IBlockFilter CreateBlockFilter(string blockName, string guid, bool extractAttributePrompt);
    }
}
