/*
 * Builds the file-reference provider test template from a dependency-injection container by
 * resolving the provider types factory and the file operation provider and passing both to the
 * base constructor.
 */
using System;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace JALVIREX.SDK.UnitTest.NetStandard.ProviderTests
{
    public class ServiceProviderBasedProviderFileReferenceServiceTestTemplate : ProviderFileReferenceServiceTestTemplateBase
    {
        /// <summary>
        /// GetRequiredService throws if either service is unregistered, so construction fails
        /// before any test runs.
        /// </summary>
        public ServiceProviderBasedProviderFileReferenceServiceTestTemplate(IServiceProvider sp) : base(
            sp.GetRequiredService<IFileOperationProviderTypesFactory>(),
            sp.GetRequiredService<IFileOperationProvider>())
        { }
    }
}
