/*
 * Holds the shared services given at construction and builds an AddInStore for whatever settings
 * each CreateAddInStore call supplies. No argument is checked here. AddInStore rejects a null
 * settings object, repository or file system, while the other services are passed on unchecked.
 */
using Autodesk.Common.IO;
using JALVIREX.Common.Contracts.AddIns;
using JALVIREX.Common.Contracts.DotNetSystem;
using gRPCDotNetNamedPipes.Contracts;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Core.Contracts;
using JALVIREX.Common.Utils;

namespace JALVIREX.Core.gRPC.AddIn
{
    internal sealed class AddInStoreFactory : IAddInStoreFactory
    {
        /// <summary>
        /// Assigned only in the constructor and shared by every store this factory creates.
        /// </summary>
        private IAddInInfoRepository _addInInfoRepository;
        private IProcessMethods _processMethods;
        private IProcessParenter _processParenter;
        private IGRPCDotNetNamedPipesFactory _namedPipesFactory;
        private ICoreServiceFactory _coreServiceFactory;
        private IFOSCoreFactory _jalvirexCoreFactory;
        private IFileSystem _fileSystem;

        public AddInStoreFactory(IAddInInfoRepository addInInfoRepository, IProcessMethods processMethods, IProcessParenter processParenter, IGRPCDotNetNamedPipesFactory namedPipesFactory, ICoreServiceFactory coreServiceFactory, IFOSCoreFactory jalvirexCoreFactory, IFileSystem fileSystem)
        {
            _addInInfoRepository = addInInfoRepository;
            _processMethods = processMethods;
            _processParenter = processParenter;
            _namedPipesFactory = namedPipesFactory;
            _coreServiceFactory = coreServiceFactory;
            _jalvirexCoreFactory = jalvirexCoreFactory;
            _fileSystem = fileSystem;
        }

        public IAddInStore CreateAddInStore(IAddInStoreSettings settings)
        {
            // Each call builds a new store, so file-existence filtering and token creation run
            // again on every call.
            return new AddInStore(_addInInfoRepository, settings, _processMethods, _processParenter, _namedPipesFactory, _coreServiceFactory, _jalvirexCoreFactory, _fileSystem);
        }
    }
}
