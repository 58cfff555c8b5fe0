/*
 * Generic test template for a file reference service that forwards each test call to a NetStandard
 * template of the same T and bridges its two update-reference events. Handlers added here take the
 * local UpdateReferenceEventArgs; each one is wrapped in a delegate for the inner event type, and
 * the wrapper is what the inner template actually holds. The inner template is created once in the
 * constructor from the types factory and used by every call.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System;
using System.Collections.Generic;

namespace JALVIREX.SDK.UnitTest.ProviderTests
{
    /// <summary>
    /// This Test Is verificaiton test for IFileReferenceService. No functional test 
    /// </summary>
    public class ProviderFileReferenceServiceTestTemplate<T> where T : class, IFileOperationProvider, new()
    {
        private readonly NetStandard.ProviderTests.ProviderFileReferenceServiceTestTemplate<T> _impl;

        /// <summary>
        /// Maps each outer handler to its wrapper; keys compare by delegate equality (same target
        /// and method), and entries stay after remove, so re-adding a handler reuses the same
        /// wrapper.
        /// </summary>
        private readonly Dictionary<EventHandler<UpdateReferenceEventArgs>, EventHandler<NetStandard.ProviderTests.UpdateReferenceEventArgs>> _wrappers = new();

        /// <summary>
        /// Event called upon update references with post validations
        /// </summary>
        public event EventHandler<UpdateReferenceEventArgs> UpdateReferencePostValidationEvent
        {
            // Add and remove share one cached wrapper delegate per handler, so remove matches
            // the delegate made by add.
            add => _impl.UpdateReferencePostValidationEvent += ConvertEventHandler(value);
            remove => _impl.UpdateReferencePostValidationEvent -= ConvertEventHandler(value);
        }

        /// <summary>
        /// Event called before the update references 
        /// </summary>
        public event EventHandler<UpdateReferenceEventArgs> UpdateReferencePreValidationEvent
        {
            add => _impl.UpdateReferencePreValidationEvent += ConvertEventHandler(value);
            remove => _impl.UpdateReferencePreValidationEvent -= ConvertEventHandler(value);
        }

        private EventHandler<NetStandard.ProviderTests.UpdateReferenceEventArgs> ConvertEventHandler(EventHandler<UpdateReferenceEventArgs> handler)
        {
            // A null handler yields a null wrapper, which the inner event receives as is.
            if (handler == null) return null;
            // A handler already seen, on either event, returns its existing wrapper, so one
            // handler added to both events shares a single wrapper.
            if (_wrappers.TryGetValue(handler, out var existing)) return existing;

            // Only FileName is carried over: every raise builds a new local args object from the
            // inner one, and the sender passes through unchanged.
            EventHandler<NetStandard.ProviderTests.UpdateReferenceEventArgs> wrapper = (object sender, NetStandard.ProviderTests.UpdateReferenceEventArgs e) => 
                handler(sender, new UpdateReferenceEventArgs(e.FileName));
            _wrappers[handler] = wrapper;
            return wrapper;
        }

        public ProviderFileReferenceServiceTestTemplate(IFileOperationProviderTypesFactory providerTypesFactory)
        {
            _impl = new(providerTypesFactory);
        }
        #region Test Methods
        /// <summary>
        /// Takes an array here, where the file property template takes an IEnumerable.
        /// </summary>
        public void SetProperties(IProviderProperty[] properties, List<string> values) => _impl.SetProperties(properties, values);

        public void GetReferencesTest(string fileToUse, IDictionary<string, string> props, out IFileReference[] fileRefs, out Exception ex, out IProviderPropertyResult[] resultProperty) =>
            _impl.GetReferencesTest(fileToUse, props, out fileRefs, out ex, out resultProperty);

        public void GetReferencesTest(string fileToUse, int expectedNoRef, out Exception ex) => _impl.GetReferencesTest(fileToUse, expectedNoRef, out ex);

        public void GetReferencesTest(string xmlFile) => _impl.GetReferencesTest(xmlFile);


        public void GetReferences_fuzzingTest(string[] supportedExtensions, string testFilePath, string testFileName, string exceptionMsg) =>
            _impl.GetReferences_fuzzingTest(supportedExtensions, testFilePath, testFileName, exceptionMsg);

        public void UpdateReferencesTest(string fileToUse, IFileReferenceIn[] references, IDictionary<string, string> properties, out IUpdatedFileReference[] updateRefs, out IProviderPropertyResult[] resultProps, out Exception ex) =>
            _impl.UpdateReferencesTest(fileToUse, references, properties, out updateRefs, out resultProps, out ex);

        public void UpdateReferencesTest(string xmlInputFile, string xmlExpectedFile) => _impl.UpdateReferencesTest(xmlInputFile, xmlExpectedFile);

        public void SupportUpdateTest(bool expected) => _impl.SupportUpdateTest(expected);

        #endregion // Test Methods

    }
}
