/*
 * Two ways to build the file-reference test template: one resolves the factory and provider from a
 * dependency-injection container, the other takes a factory and creates the provider type T with
 * its parameterless constructor.
 */
using System;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using Microsoft.Extensions.DependencyInjection;

namespace JALVIREX.SDK.UnitTest.NetStandard.ProviderTests
{
    public class ServiceProviderBasedProviderFileReferenceSericeTestTemplate : ProviderFileReferenceServiceTestTemplateBase
    {
        /// <summary>
        /// GetRequiredService throws if either service is not registered, so construction fails
        /// before any test runs.
        /// </summary>
        public ServiceProviderBasedProviderFileReferenceSericeTestTemplate(IServiceProvider sp) : base(
            sp.GetRequiredService<IFileOperationProviderTypesFactory>(), sp.GetRequiredService<IFileOperationProvider>()) 
        {
        }
    }
    
    public class ProviderFileReferenceServiceTestTemplate<T>: ProviderFileReferenceServiceTestTemplateBase where T : class, IFileOperationProvider, new() 
    {
        /// <summary>
        /// Each template instance creates its own new provider of type T.
        /// </summary>
        public ProviderFileReferenceServiceTestTemplate(IFileOperationProviderTypesFactory providerTypesFactory) : base(providerTypesFactory, new T())
        {
            
        }
    }
}
