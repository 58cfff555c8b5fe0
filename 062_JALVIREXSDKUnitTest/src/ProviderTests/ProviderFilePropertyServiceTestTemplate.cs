/*
 * Generic test template for a file property service that forwards every call unchanged to the
 * NetStandard template of the same provider type T. The inner template is built once in the
 * constructor from the types factory and kept for the instance's lifetime, so SetProperties and
 * the later test calls all reach the same inner object. T must be a reference type implementing
 * IFileOperationProvider with a public parameterless constructor.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System;
using System.Collections.Generic;

namespace JALVIREX.SDK.UnitTest.ProviderTests
{
    /// <summary>
    /// This Test Is verificaiton test for IFilePropertyService. No functional test 
    /// </summary>
    public class ProviderFilePropertyServiceTestTemplate<T> where T : class, IFileOperationProvider, new()
    {
        /// <summary>
        /// Single inner object for all calls, so any state it keeps carries across calls on this
        /// instance.
        /// </summary>
        private readonly NetStandard.ProviderTests.ProviderFilePropertyServiceTestTemplate<T> _impl;
        public ProviderFilePropertyServiceTestTemplate(IFileOperationProviderTypesFactory typeFactory)
        {
            _impl = new(typeFactory);
        }

        /// <summary>
        /// Forwards both sequences as given, with no check here that their counts match.
        /// </summary>
        public void SetProperties(IEnumerable<IProviderProperty> properties, List<string> values) =>
            _impl.SetProperties(properties, values);

        /// <summary>
        /// Results and the exception come back through out parameters set by the inner template,
        /// leaving assertions to the caller.
        /// </summary>
        public void GetFilePropertiesTest(string fileToUse, IDictionary<string, string> props, out IFileProperty[] fileProps, out Exception ex, out IProviderPropertyResult[] resultProperties) =>
            _impl.GetFilePropertiesTest(fileToUse, props, out fileProps, out ex, out resultProperties);

        public void GetFilePropertiesTest(string fileToUse, IDictionary<string, string> props, bool skipThumbnailPropertyIfNotFound, out IFileProperty[] fileProps, out Exception ex, out IProviderPropertyResult[] resultProperties) =>
            _impl.GetFilePropertiesTest(fileToUse, props, skipThumbnailPropertyIfNotFound, out fileProps, out ex, out resultProperties);

        /// <summary>
        /// XML overload taking a test data file path; the exclusion list defaults to null and the
        /// thumbnail flag to false, both forwarded unchanged.
        /// </summary>
        public void GetFilePropertiesTest(string xmlFile, IEnumerable<DataTypeEnum> dataTypesTobeExcludedToCompareValues = null, bool skipThumbnailPropertyIfNotFound = false) =>
            _impl.GetFilePropertiesTest(xmlFile, dataTypesTobeExcludedToCompareValues, skipThumbnailPropertyIfNotFound);


        /// <summary>
        /// Takes a predicate over IFileProperty in place of a data type list, and reaches a
        /// separate inner overload.
        /// </summary>
        public void GetFilePropertiesTest(string xmlFile, Predicate<IFileProperty> excluder, bool skipThumbnailPropertyIfNotFound = false) =>
            _impl.GetFilePropertiesTest(xmlFile, excluder, skipThumbnailPropertyIfNotFound);

        public void UpdateFilePropertiesTest(string fileToUse, IFilePropertyIn[] fileProps, IDictionary<string, string> properties, out IUpdatedFileProperty[] updatedFileProps, out IProviderPropertyResult[] resultProvProps, out Exception ex) =>
            _impl.UpdateFilePropertiesTest(fileToUse, fileProps, properties, out updatedFileProps, out resultProvProps, out ex);

        /// <summary>
        /// List form of the exclusion; the predicate overload below takes the same three file
        /// paths.
        /// </summary>
        public void UpdateFilePropertiesTest(string xmlInputFile, string xmlExpectedUpdatedResultFile, string xmlExpectedFile, List<DataTypeEnum> dataTypeToBeExclude = null) =>
            _impl.UpdateFilePropertiesTest(xmlInputFile, xmlExpectedUpdatedResultFile, xmlExpectedFile, dataTypeToBeExclude);


        public void UpdateFilePropertiesTest(string xmlInputFile, string xmlExpectedUpdatedResultFile, string xmlExpectedFile, Predicate<IFileProperty> excluder) =>
            _impl.UpdateFilePropertiesTest(xmlInputFile, xmlExpectedUpdatedResultFile, xmlExpectedFile, excluder);

        public void CreateCustomPropertyDefinitionTest(string xmlInputFile, string xmlExpectedUpdatedResultFile, string xmlExpectedFile, List<DataTypeEnum> dataTypeToBeExclude = null) =>
            _impl.CreateCustomPropertyDefinitionTest(xmlInputFile, xmlExpectedUpdatedResultFile, xmlExpectedFile, dataTypeToBeExclude);

        public void CreateCustomPropertyDefinitionTest(string fileToUse, string displayName, DataTypeEnum dataType, out IFileProperty filePropDef, out Exception ex) =>
            _impl.CreateCustomPropertyDefinitionTest(fileToUse, displayName, dataType, out filePropDef, out ex);

        /// <summary>
        /// Forwards the expected support flag to the inner check.
        /// </summary>
        public void SupportUpdateTest(bool expected) => _impl.SupportUpdateTest(expected);
    }
}
