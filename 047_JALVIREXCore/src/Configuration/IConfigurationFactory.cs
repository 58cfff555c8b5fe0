/*
 * Builds an IConfiguration from the CoreOperationManager passed to CreateConfiguration.
 */
using JALVIREX.Core.Internal;

namespace JALVIREX.Core.Configuration
{
    internal interface IConfigurationFactory
    {
        IConfiguration CreateConfiguration(CoreOperationManager coreOperationManager);
    }
}
