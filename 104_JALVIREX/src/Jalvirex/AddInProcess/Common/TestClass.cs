/*
 * Runs a file operation provider through initialization with minimal local services, then prints
 * the display name of its configuration. Test builds one initialization context from the logger,
 * custom configuration and configuration service types below, and passes it to the provider before
 * writing the name. The logger accepts every call but keeps nothing. The custom configuration
 * derives a plugin folder path for a fixed instance id. The configuration service returns one
 * shared file reference configuration for any provider id.
 */
using System;
using System.Diagnostics;

using JALVIREX.AddIns.Contracts;

using System.Linq;
using System.Collections.Generic;

namespace Jalvirex.AddInProcess.Common
{
    public static class TestClass
    {
        /// <summary>
        /// Initialization runs first, so if Initialize throws, nothing is printed.
        /// </summary>
        public static void Test(IFileOperationProvider provider, IFileOperationProviderConfiguration configuration)
        {
            // A new context is built on each call, so each run gets its own logger and
            // configuration objects.
            TestInitializationContext initContext = new TestInitializationContext();

            provider.Initialize(initContext);

            Console.WriteLine(configuration.DisplayName);
        }
    }

    internal sealed class TestInitializationContext : IInitializationContext
    {
        public ILogger Logger { get; } = new TestLogger();
        public ICustomConfiguration CustomConfiguration { get; } = new TestCustomConfiguration();
        public IConfigurationService ConfigurationService { get; } = new TestConfigurationService();
    }

    internal sealed class TestLogger : ILogger
    {
        /// <summary>
        /// Reports logging as enabled, so callers go on to build and pass their messages, which the
        /// empty bodies then drop.
        /// </summary>
        public Boolean IsEnabled => true;
        public void LogMessage(String category, String subCategory, String message, TraceEventType eventType, Int32 priorityId, DateTime? startTimeUtc, IDictionary<string, Object> properties, String memberName, String sourceFilePath, Int32 sourceLineNumber)
        { }
        /// <summary>
        /// Every begin call returns Guid.Empty, so every id later passed to LogMessageEnd is that
        /// same value.
        /// </summary>
        public Guid LogMessageBegin(String category, String subCategory, String message, TraceEventType eventType, Int32 priorityId, DateTime? startTimeUtc, IDictionary<string, Object> properties, Boolean allowChildMessages, String memberName, String sourceFilePath, Int32 sourceLineNumber)
        { return Guid.Empty; }
        public void LogMessageEnd(Guid id, String message, TraceEventType? eventType, DateTime? endTimeUtc, IDictionary<string, Object> properties)
        { }
    }


    /// <summary>
    /// Test implementation of ICustomConfiguration interface
    /// </summary>
    internal sealed class TestCustomConfiguration : ICustomConfiguration
    {
        #region Constructors
        /// <summary>
        /// Initializes an instance of this class
        /// </summary>
        public TestCustomConfiguration()
        {
            // The {0} placeholder is filled with the instance id on the next line, so with
            // "TestClass" the path ends in a TestClass segment followed by the Plugins folder and
            // a trailing backslash.
            String jalvirexConfigurationFolderRoot = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + @"\Autodesk\{0}\File Operations System\Plugins\";
            ProviderCustomConfigurationFilePath = String.Format(jalvirexConfigurationFolderRoot, testJalvirexInstanceId);
        }
        #endregion

        #region Data Members
        // For this sample code, we hardcode "TestClass" as JalvirexInstanceId.
        const String testJalvirexInstanceId = "TestClass";
        #endregion

        #region ICustomConfiguration Implementation
        /// <summary>
        /// Set once in the constructor and read-only afterwards.
        /// </summary>
        public String ProviderCustomConfigurationFilePath { get; }
        #endregion
    }

    /// <summary>
    /// This is an example IConfigurationService implementation
    /// </summary>
    internal sealed class TestConfigurationService : IConfigurationService
    {
        #region IConfigurationService Implementation
        /// <summary>
        /// providerId is ignored, so every provider gets the same instance held in the field below.
        /// </summary>
        public IFileReferenceServiceConfiguration GetFileRefServiceConfiguration(Guid providerId)
        {
            return _fileReferenceServiceConfiguration;
        }
        private readonly IFileReferenceServiceConfiguration _fileReferenceServiceConfiguration = new TestFileReferenceServiceConfiguration();
        #endregion
    }

    /// <summary>
    /// This is an example IFileReferenceServiceConfiguration implementation.
    /// </summary>
    internal sealed class TestFileReferenceServiceConfiguration : IFileReferenceServiceConfiguration
    {
        #region IFileReferenceServiceConfiguration Implementation
        public IStringsCfg FilteredExtensions => throw new NotImplementedException();
        public IEnabledStatusCfg Enabled => throw new NotImplementedException();
        public IBoolCfg CacheEnabled => throw new NotImplementedException();
        public IBoolCfg ThreadSafe => throw new NotImplementedException();
        public IStringsCfg SupportedExtensions => throw new NotImplementedException();
        public IStringsCfg UnsupportedExtensions => throw new NotImplementedException();
        public IIntegerCfg Priority => throw new NotImplementedException();

        /// <summary>
        /// Returns an empty sequence, so callers that enumerate the properties find none.
        /// </summary>
        public IEnumerable<IProviderProperty> Properties()
        {
            return Enumerable.Empty<IProviderProperty>();
        }
        #endregion
    }


}
