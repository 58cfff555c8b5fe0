/*
 * Builds the activatable add-in tokens once, at construction, and answers lookups by contract
 * type. The constructor reads the add-in list and root folder from its inputs. It makes one token
 * per kept add-in for the configuration contract and one per kept add-in for the provider
 * contract, and stores both lists in a read-only dictionary. FindAddIns only reads that dictionary
 * afterwards.
 */
using System;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Common.Contracts.AddIns;
using JALVIREX.Common.Contracts.DotNetSystem;
using gRPCDotNetNamedPipes.Contracts;
using JALVIREX.Core.Contracts;
using Autodesk.Common.IO;
using Autodesk.Common.Exceptions;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALVIREX.Common.Utils;

namespace JALVIREX.Core.gRPC.AddIn
{
    internal sealed class AddInStore : IAddInStore
    {
        /// <summary>
        /// Keyed by contract type. It holds exactly two entries, and each value is a materialized
        /// list.
        /// </summary>
        private readonly IReadOnlyDictionary<Type, IEnumerable<IAddInToken>> _store;

        public AddInStore(IAddInInfoRepository addInInfoRepository, IAddInStoreSettings addInStoreSettings, IProcessMethods processMethods, IProcessParenter processParenter, IGRPCDotNetNamedPipesFactory namedPipesFactory, ICoreServiceFactory coreServiceFactory, IFOSCoreFactory jalvirexCoreFactory, IFileSystem fileSystem)
        {
            if (addInStoreSettings == null)
            {
                throw new ArgumentNullException(nameof(addInStoreSettings));
            }

            if (addInInfoRepository == null)
            {
                throw new ArgumentNullException(nameof(addInInfoRepository));
            }

            // Reassigned through a throw-expression so the local function below captures a checked
            // value.
            fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));

            FolderRelativePath folderRelativeRootFolderPath = new FolderRelativePath(ExceptionUtils.GetNonNullOrThrow(addInStoreSettings.RootFolderPath, nameof(addInStoreSettings.RootFolderPath)));
            IEnumerable<IAddInInfo> addInInfos = ExceptionUtils.GetNonNullOrThrow(addInInfoRepository.AddInInfos, nameof(addInInfoRepository.AddInInfos));
            IEnumerable<IAddInToken> fopConfigAddInTokens = CreateAddInTokensForType(addInInfos, typeof(IFileOperationProviderConfiguration), folderRelativeRootFolderPath);
            IEnumerable<IAddInToken> fopAddInTokens = CreateAddInTokensForType(addInInfos, typeof(IFileOperationProvider), folderRelativeRootFolderPath);

            _store = new Dictionary<Type, IEnumerable<IAddInToken>>()
            {
                { typeof(IFileOperationProviderConfiguration), fopConfigAddInTokens },
                { typeof(IFileOperationProvider), fopAddInTokens }
            };

            IEnumerable<IAddInToken> CreateAddInTokensForType(IEnumerable<IAddInInfo> infos, Type type, FolderRelativePath rootFolderPath)
            {
                // Required add-ins are kept even when their executable is absent; optional ones
                // are kept only when the file exists under the root. For example, an optional
                // entry whose exe was not deployed is left out of both lists. ToList fixes the
                // result, so the file system is probed once here rather than on every enumeration.
                return infos.Where(info => info.IsRequired || fileSystem.FileExists(Path.Combine(rootFolderPath, info.ExeRelativePath)))
                            .Select(info => new AddInToken(info, type, rootFolderPath, processMethods, processParenter, namedPipesFactory, coreServiceFactory, jalvirexCoreFactory))
                            .ToList();
            }
        }

        public IEnumerable<IAddInToken> FindAddIns(Type typeOfAddIn)
        {
            // A type that was never registered yields an empty sequence, not null or an exception.
            if (!_store.TryGetValue(typeOfAddIn, out IEnumerable<IAddInToken> tokens))
            {
                return Array.Empty<IAddInToken>();
            }

            return tokens;
        }
    }
}
