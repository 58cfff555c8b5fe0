/*
 * Chooses which AutoCAD reference provider answers a request. Reads go to the xref dumper provider
 * when the EnableXrefDumper property is true and that provider was supplied; otherwise they go to
 * the FOP provider. Reference updates always go to the FOP provider. When the flag is set but no
 * dumper provider exists, the class logs a warning and falls back instead of failing.
 */
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using SDK = JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.AddIns.FileOperationProviders.AutoCAD.FileReference
{
    class AutoCADCompositeFileReferenceProvider : IFileReferenceProvider
    {
        private IAutoCADFileReferenceProviders _fileReferenceProviders;
        private ILogging _logger;

        public AutoCADCompositeFileReferenceProvider(IAutoCADFileReferenceProviders providers, ILogging logger)
        {
            _fileReferenceProviders = providers;
            _logger = logger;
        }

        public bool SupportsReferenceUpdates => true;

        private IFileReferenceProvider FopProvider => _fileReferenceProviders.FopProvider;
        private IFileReferenceProvider XrefDumperProvider => _fileReferenceProviders.XrefDumperProvider;

        public IGetReferencesResult GetReferences(ISourceFile file, SDK::IProviderPropertyManager providerPropertyManager)
        {
            if (IsDumperEnabled(providerPropertyManager) && XrefDumperProvider != null)
            {
                return XrefDumperProvider.GetReferences(file, providerPropertyManager);
            }

            return FopProvider.GetReferences(file, providerPropertyManager);
        }

        private bool IsDumperEnabled(SDK::IProviderPropertyManager providerPropertyManager)
        {
            // A missing property reads as false, so the dumper path runs only when the property is
            // present and true.
            bool dumperEnabled = providerPropertyManager.GetProperty(Addins.FileServices.Common.DbxUtils.DbxPropertyNames.EnableXrefDumper)?.GetValueAsBool() ?? false;
            if (dumperEnabled && XrefDumperProvider == null)
            {
                // We will not throw exception, because as a provider, this will crash the plugin, but we need to warn user about potential issue.
                string warningMessage = $"Dumper is enabled but dotnet 8 dumper provider was not injected. This should not happen.";
                _logger.LogWarning(warningMessage);
                // Returning false makes GetReferences use the FOP provider for this request.
                return false;
            }

            return dumperEnabled;
        }

        public IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references, SDK::IProviderPropertyManager providerPropertyManager)
        {
            // There is no dumper path for updates, whatever EnableXrefDumper says.
            return FopProvider.UpdateReferences(file, references, providerPropertyManager);
        }
    }
}
