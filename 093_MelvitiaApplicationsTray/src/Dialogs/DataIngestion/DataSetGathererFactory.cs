/*
 * Builds a DataSetGatherer per request, holding the services that every gatherer shares and taking
 * the settings and graph factory as arguments to each call. Each call also asks the resolver
 * factory for a new COM-type Inventor project resolver, so gatherers do not share one resolver
 * through this factory. No state is kept between calls apart from the injected services.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Interfaces;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class DataSetGathererFactory : IDataSetGathererFactory
    {
        private readonly ILocalReferenceGatherer _localReferenceGatherer;
        private readonly IInventorProjectResolverFactory _inventorProjectResolverFactory;
        private readonly IDataSetGathererFileSystem _fileSystem;
        private readonly IFileSystemUtils _fileSystemUtils;
        private readonly ILongPathHelper _longPathHelper;
        private readonly IFolderExpander _folderExpander;

        public DataSetGathererFactory(
            ILocalReferenceGatherer localReferenceGatherer,
            IInventorProjectResolverFactory inventorProjectResolverFactory,
            IDataSetGathererFileSystem fileSystem,
            IFileSystemUtils fileSystemUtils,
            ILongPathHelper longPathHelper,
            IFolderExpander folderExpander)
        {
            _localReferenceGatherer = localReferenceGatherer;
            _inventorProjectResolverFactory = inventorProjectResolverFactory;
            _fileSystem = fileSystem;
            _fileSystemUtils = fileSystemUtils;
            _longPathHelper = longPathHelper;
            _folderExpander = folderExpander;
        }

        /// <summary>
        /// Settings and graph factory come from the caller, so two gatherers made here can differ
        /// in whether missing references are kept and how the graph is built.
        /// </summary>
        public IDataSetGatherer CreateGatherer(
            IDataSetGathererSettings dataSetGathererSettings,
            UploadWizard.IGraphFactory graphFactory)
        {
            // Requested fresh on every call instead of being injected once.
            var inventorProjectResolver =
                _inventorProjectResolverFactory.Create(InventorProjectResolverType.COM);

            return new DataSetGatherer(
                _localReferenceGatherer,
                inventorProjectResolver,
                _fileSystem,
                _fileSystemUtils,
                _longPathHelper,
                dataSetGathererSettings,
                graphFactory,
                _folderExpander);
        }
    }
}
