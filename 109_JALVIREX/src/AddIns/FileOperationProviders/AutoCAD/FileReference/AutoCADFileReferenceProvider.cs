/*
 * Supplies the two AutoCAD reference providers used by the composite and implements the FOP one.
 * AutoCADFileReferenceProviders takes the xref dumper provider as an optional constructor
 * argument, so that slot is null when none is given. AutoCADFileReferenceProvider passes reads and
 * updates to a reference service obtained from a singleton for each property manager. From
 * construction until Dispose, it forwards PropertiesUpdated events from the service events object
 * to DbxServiceBase.
 */
using System;
using System.Collections.Generic;

using JALVIREX.Addins.FileServices.AutoCAD;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Addins.FileServices.Common.DbxUtils;
using JALVIREX.Providers.Contracts;
using SDK = JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.AddIns.FileOperationProviders.AutoCAD.FileReference
{
    internal interface IAutoCADFileReferenceProviders
    {
        IFileReferenceProvider FopProvider { get; }
        IFileReferenceProvider XrefDumperProvider { get; }
    }

    class AutoCADFileReferenceProviders : IAutoCADFileReferenceProviders
    {
        /// <summary>
        /// The null default lets a dependency injection container build this type when no dumper
        /// provider is registered; the composite checks XrefDumperProvider for null before using
        /// it.
        /// </summary>
        public AutoCADFileReferenceProviders(AutoCADFileReferenceProvider fopProvider, IXrefDumperFileReferenceProvider xrefDumperProvider = null)
        {
            FopProvider = fopProvider;
            XrefDumperProvider = xrefDumperProvider;
        }

        public IFileReferenceProvider FopProvider { get; }
        public IFileReferenceProvider XrefDumperProvider { get; }
    }

    internal sealed class AutoCADFileReferenceProvider : IFileReferenceProvider, IDisposable
    {
        private readonly IFileReferenceServiceSingleton _fileReferenceServiceSingleton;
        private readonly IFileReferenceServiceEvents _fileReferenceServiceEvents;

        public AutoCADFileReferenceProvider(
            IFileReferenceServiceSingleton fileReferenceServiceSingleton,
            IFileReferenceServiceEvents fileReferenceServiceEvents)
        {
            // Both dependencies are required; a null one throws before any event handler is
            // attached.
            _fileReferenceServiceSingleton = fileReferenceServiceSingleton ?? throw new ArgumentNullException(nameof(fileReferenceServiceSingleton));
            _fileReferenceServiceEvents = fileReferenceServiceEvents ?? throw new ArgumentNullException(nameof(fileReferenceServiceEvents));

            // The handler stays attached for the instance's lifetime, and Dispose removes it so
            // that the events object stops calling into a disposed provider.
            SubscribeEvents();
        }

        public bool SupportsReferenceUpdates => true;

        private void SubscribeEvents()
        {
            _fileReferenceServiceEvents.PropertiesUpdated += OnUpdateProperties;
        }

        private void UnsubscribeEvents()
        {
            _fileReferenceServiceEvents.PropertiesUpdated -= OnUpdateProperties;
        }

        public void Dispose()
        {
            UnsubscribeEvents();
        }

        public IGetReferencesResult GetReferences(ISourceFile file, SDK::IProviderPropertyManager providerPropertyManager)
        {
            // The service is looked up per call with the caller's property manager; nothing about
            // it is kept between calls.
            return _fileReferenceServiceSingleton.GetInstance(providerPropertyManager).GetReferences(file);
        }

        public IUpdateReferencesResult UpdateReferences(ISourceFile file, IEnumerable<IFileReferenceIn> references, SDK::IProviderPropertyManager providerPropertyManager)
        {
            return _fileReferenceServiceSingleton.GetInstance(providerPropertyManager).UpdateReferences(file, references);
        }

        private void OnUpdateProperties(IEnumerable<IProviderProperty> properties)
        {
            // Hands the updated properties to the static DbxServiceBase.PropertiesUpdated, which
            // is not tied to any one service instance.
            DbxServiceBase.PropertiesUpdated(properties);
        }
    }
}
