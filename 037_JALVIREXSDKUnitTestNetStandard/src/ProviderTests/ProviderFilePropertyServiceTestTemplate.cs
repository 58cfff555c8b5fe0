/*
 * Test fixtures that give ProviderFilePropertyServiceTestTemplateBase a file operation provider
 * and its types factory. The plain class resolves both from an IServiceProvider, and the generic
 * class builds the provider with new T().
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace JALVIREX.SDK.UnitTest.NetStandard.ProviderTests
{
    public class ProviderFilePropertyServiceTestTemplate : ProviderFilePropertyServiceTestTemplateBase
    {
        /// <summary>
        /// GetRequiredService throws if either service is not registered, so a missing registration
        /// fails when the fixture is constructed.
        /// </summary>
        public ProviderFilePropertyServiceTestTemplate(IServiceProvider sp)
            : base(sp.GetRequiredService<IFileOperationProviderTypesFactory>(), sp.GetRequiredService<IFileOperationProvider>())
        {

        }
    }

    public class ProviderFilePropertyServiceTestTemplate<T> : ProviderFilePropertyServiceTestTemplateBase
        where T : class, IFileOperationProvider, new()
    {
        public ProviderFilePropertyServiceTestTemplate(IFileOperationProviderTypesFactory typeFactory)
            : base(typeFactory, new T())
        {
        }
    }
}
