/*
 * Builds update-file job optimizers that all share one file system and one logger, the logger
 * being created once here with a single context entry. Each Create call returns a new optimizer
 * that receives the given per-file predicate.
 */
using System;
using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core.JobProcessor
{
    internal sealed class UpdateFileJobOptimizerFactory : IUpdateFileJobOptimizerFactory
    {
        public UpdateFileJobOptimizerFactory(IFileSystem fileSystem, ILogger logger)
        {
            Check.IsNotNull(fileSystem, nameof(fileSystem));
            _fileSystem = fileSystem;
            _logger = logger.CreateContextLogger(new[] {"SyncManager"}, null);
        }

        public IUpdateFileJobOptimizer Create(Func<FilePath, bool> doesFileSupportOptimizationFunc)
        {
            return new UpdateFileJobOptimizer(doesFileSupportOptimizationFunc, _fileSystem, _logger);
        }

        private readonly IFileSystem _fileSystem;
        private readonly ILogger _logger;
    }
}
