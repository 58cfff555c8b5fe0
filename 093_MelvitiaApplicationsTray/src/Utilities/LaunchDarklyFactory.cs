/*
 * Creates the LaunchDarkly client used for feature flags. It reads the configured key, turns on
 * evaluation reasons and builds a context for the machine. It waits up to MAX_CONNECT_SECONDS
 * while the client starts, then returns the client inside LdClientWrapper.
 */
using System;
using System.Reflection;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Cryptography;
using LaunchDarkly.Sdk;
using LaunchDarkly.Sdk.Client;

namespace Melvitia.Applications.Tray.Utilities
{
    internal sealed class LaunchDarklyFactory : ILaunchDarklyFactory
    {
        private ILaunchDarklyConfiguration LaunchDarklyConfiguration { get; }

        private const int MAX_CONNECT_SECONDS = 10;

        public LaunchDarklyFactory(
            ILaunchDarklyConfiguration configuration)
        {
            LaunchDarklyConfiguration = configuration;
        }

        public ILdClient CreateClient()
        {
            var ldClientKey = LaunchDarklyConfiguration.LaunchDarklyKey;
            // A missing, empty or whitespace key throws here, before any call into the SDK.
            if (string.IsNullOrWhiteSpace(ldClientKey))
            {
                throw new InvalidOperationException($"{nameof(ILaunchDarklyConfiguration.LaunchDarklyKey)} was unexpectedly null or whitespace");
            }

            var ldConfiguration = Configuration.Builder(ldClientKey)
                .EvaluationReasons(true)
                .Build();

            var context = CreateMachineContext();
            // The timeout passed to Init limits the wait for the client to start to 10 seconds.
            var ldClient = LdClient.Init(ldConfiguration, context, TimeSpan.FromSeconds(MAX_CONNECT_SECONDS));

            return new LdClientWrapper(ldClient);
        }

        public Context CreateMachineContext()
        {
            // The context key is a hash of the machine name and user name joined by a hyphen, for
            // example "HOST-user", so neither raw name becomes the key.
            var hashedMachineUserName = CryptographyUtils.InsecureHashStringForAnalytics($"{Environment.MachineName}-{Environment.UserName}");
            var productVersion = Assembly.GetExecutingAssembly().GetName().Version;
            var productVersionString = productVersion.ToString();
            var semanticProductVersionString = $"{productVersion.Major}.{productVersion.Minor}.{productVersion.Build}";

            var contextBuilder = Context.Builder(hashedMachineUserName);
            contextBuilder.Set("ProductVersion", productVersionString);
            contextBuilder.Set("SemanticProductVersion", semanticProductVersionString);

            return contextBuilder.Build();
        }
    }
}
