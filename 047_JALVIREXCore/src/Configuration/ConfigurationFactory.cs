/*
 * Builds a new Configuration for each CoreOperationManager passed in, reusing one add-in factory
 * supplied at construction through a stored delegate.
 */
using JALVIREX.Core.Contracts;
using JALVIREX.Core.Internal;
using System;

namespace JALVIREX.Core.Configuration
{
    internal sealed class ConfigurationFactory:IConfigurationFactory
    {
        private readonly Func<CoreOperationManager, IConfiguration> _createFunc;

        public ConfigurationFactory(ICoreAddInFactory addInFactory)
        {
            // The lambda captures addInFactory, so every later CreateConfiguration call reuses
            // that same factory.
            _createFunc = coreOperationManager => new Configuration(coreOperationManager, addInFactory);

        }
        public IConfiguration CreateConfiguration(CoreOperationManager coreOperationManager)
        {
            return _createFunc(coreOperationManager);
        }
    }
}
