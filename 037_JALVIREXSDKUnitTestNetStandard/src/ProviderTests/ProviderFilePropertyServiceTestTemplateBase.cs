/*
 * Provides MSTest helpers that drive a file-operation provider's file property service and check
 * its answers against expectations read from XML files. The raw overloads take a file path, call
 * the service once, and return its exception and results through out parameters. The XML-driven
 * overloads read an input object, resolve its file path relative to the XML file, call the raw
 * overloads, then assert property counts, exceptions and values through the Contract comparisons.
 * The update and create tests pass the target file through Helper.BackupFile and work on the path
 * it returns. Where an expected-file XML is given, they reread properties through the get test to
 * verify what was saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Common.Algorithms;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.SDK.UnitTest.NetStandard.DataType;
using JALVIREX.SDK.UnitTest.NetStandard.Utils;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using static JALVIREX.SDK.UnitTest.NetStandard.FilePropertyUtils;

namespace JALVIREX.SDK.UnitTest.NetStandard.ProviderTests
{
    /// <summary>
    /// Keeps the provider in a protected field so subclasses can reach it directly, while the
    /// factory stays private to this class.
    /// </summary>
    public class ProviderFilePropertyServiceTestTemplateBase
    {
        /// <summary>
        /// Builds every ISourceFile and IFilePropertyIn handed to the service, so the service
        /// always receives objects of the provider's own types.
        /// </summary>
        private readonly IFileOperationProviderTypesFactory _providerTypesFactory;
        protected IFileOperationProvider _prov;

        public ProviderFilePropertyServiceTestTemplateBase(
            IFileOperationProviderTypesFactory providerTypesFactory, IFileOperationProvider provider)
        {
            // The factory is checked before the provider, so when both are null the exception
            // names "providerTypesFactory".
            if (providerTypesFactory == null)
            {
                throw new ArgumentNullException("providerTypesFactory");
            }

            _providerTypesFactory = providerTypesFactory;

            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            _prov = provider;
        }

        /// <summary>
        /// Hands the values straight to the service and asserts nothing, so any check on the
        /// outcome is up to the caller.
        /// </summary>
        public void SetProperties(IEnumerable<IProviderProperty> properties, List<string> values)
        {
            _prov.FilePropertyService.SetProperties(properties, values);
        }

        /// <summary>
        ///  Get all propeties 
        /// </summary>
        /// <param name="fileToUse">name of the file to get properties from</param>       
        public void GetFilePropertiesTest(string fileToUse, IDictionary<string, string> props, out IFileProperty[] fileProps, out Exception ex, out IProviderPropertyResult[] resultProperties)
        {
            GetFilePropertiesTest(fileToUse, props, false, out fileProps, out ex, out resultProperties);
        }

        public void GetFilePropertiesTest(string fileToUse, IDictionary<string, string> props, bool skipThumbnailPropertyIfNotFound, out IFileProperty[] fileProps, out Exception ex, out IProviderPropertyResult[] resultProperties)
        {
            //Store away the original check sum of the file
            ISourceFile inputFile = _providerTypesFactory.CreateSourceFile(fileToUse);
            // Reading properties must leave the file untouched, so a CRC32 is taken before the
            // call and compared after it; any change fails the test and names the file.
            int orgChecksum = Checksum.CalculateCrc32(fileToUse);

            IGetFilePropertiesResult result = _prov.FilePropertyService.GetFileProperties(inputFile, props);

            Assert.AreEqual(orgChecksum, Checksum.CalculateCrc32(fileToUse), "File is changed after get file properties for file " + fileToUse);

            // ToArray is called on both result sequences, so the service must return non-null
            // collections even when it reports an exception.
            ex = result.Exception;
            fileProps = result.FileProperties.ToArray();
            resultProperties = result.ResultProperties.ToArray();
        }

        /// <summary>
        /// Turns the data-type list into an exclusion predicate; a null list yields a predicate
        /// that excludes nothing.
        /// </summary>
        public void GetFilePropertiesTest(string xmlFile, IEnumerable<DataTypeEnum> dataTypesTobeExcludedToCompareValues = null, bool skipThumbnailPropertyIfNotFound = false)
        {
            GetFilePropertiesTest(xmlFile, ExcludeFilePropertyByDataTypeEnum(dataTypesTobeExcludedToCompareValues), skipThumbnailPropertyIfNotFound);
        }

        public void GetFilePropertiesTest(string xmlFile, Predicate<IFileProperty> excluder,
                                            bool skipThumbnailPropertyIfNotFound = false)
        {
            // The file path inside the XML is resolved against the full path of the XML file
            // itself, and that resolved path is used for every step that follows.
            GetFilePropObject input = Helper.ReadXml<GetFilePropObject>(xmlFile);
            input.FilePath = Helper.GetAbsolutePath(Path.GetFullPath(xmlFile), input.FilePath, true);

            Assert.IsTrue(File.Exists(input.FilePath), string.Format("File {0} does not exist", input.FilePath));

            IFileProperty[] fileProps;

            Exception ex;
            IProviderPropertyResult[] resultProps;
            GetFilePropertiesTest(input.FilePath, Helper.ConvertKVPairToDict(input.Props), out fileProps, out ex, out resultProps);
            // When a thumbnail may be missing, a count that is exactly one short is accepted. If
            // the XML expects 5 properties and 4 come back, the expectation drops to 4 and any
            // expected "Thumbnail" entry is removed. If 3 or 5 come back, nothing is adjusted.
            if (skipThumbnailPropertyIfNotFound && ((input.NoOfFileProps) == (fileProps.Count() + 1)))
            {
                input.NoOfFileProps--;
                input.FileProps = input.FileProps.Where(x => !string.Equals("Thumbnail", x.Name)).ToArray();
            }

            // The count is asserted even when the service reported an exception, so the XML count
            // must match the number of properties returned in failing cases too.
            Assert.IsTrue((input.NoOfFileProps) == (fileProps.Count()));          
            // A null ExpectedEx lets any outcome pass, including a thrown exception. Otherwise an
            // exception must be present and match ExpectedEx, ignoring case, by either its full
            // type name or its message.
            Assert.IsTrue(((input.ExpectedEx == null) ||
                            ((ex != null) &&
                                (ex.GetType().ToString().Equals(input.ExpectedEx, StringComparison.InvariantCultureIgnoreCase) ||
                                    ex.Message.Equals(input.ExpectedEx, StringComparison.InvariantCultureIgnoreCase)))), "Expected exception is different from result");


            // Values are compared only when no exception came back; the file properties use the
            // excluder, but the result properties do not.
            if (ex == null)
            {
                Contract.CompareFileProperties(fileProps, input.FileProps, excluder);
                Contract.CompareResultProperties(resultProps, input.ResultProperties);
            }
        }

        /// <summary>
        ///  Updates the file properites of passed file
        /// </summary>
        /// <param name="fileToUse">Name of file</param>
        /// <param name="fileProps">File properties to be updated</param>
        /// <param name="properties">properpties to be passed to update</param>

        public void UpdateFilePropertiesTest(string fileToUse, IFilePropertyIn[] fileProps, IDictionary<string, string> properties, out IUpdatedFileProperty[] updatedFileProps, out IProviderPropertyResult[] resultProvProps, out Exception ex)
        {
            // Unlike the get test, this call takes no checksum, because updating is expected to
            // change the file.
            ISourceFile inputFile = _providerTypesFactory.CreateSourceFile(fileToUse);
            IUpdateFilePropertiesResult result = _prov.FilePropertyService.UpdateFileProperties(inputFile, fileProps, properties);
            ex = result.Exception;
            updatedFileProps = result.UpdatedFileProperties.ToArray();
            resultProvProps = result.ProviderPropertyResults.ToArray();
        }

        public void UpdateFilePropertiesTest(string xmlInputFile, string xmlExpectedUpdatedResultFile, string xmlExpectedFile, List<DataTypeEnum> dataTypeToBeExclude = null)
        {
            // Uses the same data-type exclusion as the get test, so a null list compares every
            // property.
            UpdateFilePropertiesTest(xmlInputFile, xmlExpectedUpdatedResultFile, xmlExpectedFile, ExcludeFilePropertyByDataTypeEnum(dataTypeToBeExclude));
        }

        public void UpdateFilePropertiesTest(string xmlInputFile, string xmlExpectedUpdatedResultFile, string xmlExpectedFile, Predicate<IFileProperty> excluder)
        {
            UpdateFilePropObject input = Helper.ReadXml<UpdateFilePropObject>(xmlInputFile);
            input.FilePath = Helper.GetAbsolutePath(Path.GetFullPath(xmlInputFile), input.FilePath, true);
            
            
            Assert.IsTrue(File.Exists(input.FilePath), string.Format("File {0} does not exist", input.FilePath));

            // From here on only the path returned by BackupFile is used. The ReadOnly flag is
            // cleared on it so the provider can write, and every other attribute is left as it
            // was.
            input.FilePath = Helper.BackupFile(input.FilePath);
            File.SetAttributes(input.FilePath, File.GetAttributes(input.FilePath) & ~FileAttributes.ReadOnly);
            IUpdatedFileProperty[] updatedFileProps;
            
            IProviderPropertyResult[] resultProps;
            Exception ex;
            
            // Each XML property entry is rebuilt through the factory, and the XML key/value pairs
            // become the options dictionary.
            UpdateFilePropertiesTest(input.FilePath, ConvertFilePropertyIn(input.FileProps), Helper.ConvertKVPairToDict(input.Props), out updatedFileProps, out resultProps, out ex);

            // Updated-property results are compared only when an expected-result XML is given, but
            // result properties are always compared.
            if (xmlExpectedUpdatedResultFile != null)
            {
                UpdatedFilePropResultObject expResult = Helper.ReadXml<UpdatedFilePropResultObject>(xmlExpectedUpdatedResultFile);
                Contract.CompareUpdatedFilePropResults(updatedFileProps, expResult, excluder);
            }

            Contract.CompareResultProperties(resultProps, input.ResultProperties);

            // An empty or null expected exception means any exception fails the test. Otherwise
            // one must be present, and its full type name must match, ignoring case. A matching
            // message alone is not accepted here, unlike in the get test.
            if (string.IsNullOrEmpty(input.Exception))
            {
                if (ex != null)
                {
                    Assert.Fail("Exception " + ex.GetType().ToString() + " caught: " + ex.Message);
                }
            }
            else
            {
                Assert.IsNotNull(ex, "Result did not catch any exception");
                Assert.IsTrue(ex.GetType().ToString().Equals(input.Exception, StringComparison.InvariantCultureIgnoreCase), "Exception " + ex.GetType().ToString() + " is caught");
            }

            // The expected-file XML carries its own file path, resolved relative to that XML, and
            // that path is reread with the same excluder.
            if (!string.IsNullOrWhiteSpace(xmlExpectedFile))
            {
                GetFilePropertiesTest(xmlExpectedFile, excluder);                
            }
        }
        /// <summary>
        ///  create custom property definition
        /// </summary>
        /// <param name="xmlInputFile"> input info</param>
        /// <param name="xmlExpectedUpdatedResultFile"> expected results after creating custom property</param>
        /// <param name="xmlExpectedFile">expected file info after creating custom property</param>
        /// <param name="dataTypeToBeExclude">Indicates the type to be excluded</param>
        public void CreateCustomPropertyDefinitionTest(string xmlInputFile, string xmlExpectedUpdatedResultFile, string xmlExpectedFile, List<DataTypeEnum> dataTypeToBeExclude = null)
        {
            // Creates a custom property definition, writes a value to it through the update test,
            // then rereads the file to check what was stored.
            CreateCustomPropDefObject input = Helper.ReadXml<CreateCustomPropDefObject>(xmlInputFile);
            input.FilePath = Helper.GetAbsolutePath(Path.GetFullPath(xmlInputFile), input.FilePath, true);
            Assert.IsTrue(File.Exists(input.FilePath), string.Format("File {0} does not exist", input.FilePath));

            // Later steps use the path returned by BackupFile, not the one resolved from the XML.
            input.FilePath = Helper.BackupFile(input.FilePath);
            Exception ex;
            IFileProperty filePropDef;

            CreateCustomPropertyDefinitionTest(input.FilePath, input.PropDisplayName, input.PropertyDataType, out filePropDef, out ex);

            // Assert only the caught exception will be validated
            if (string.IsNullOrEmpty(input.Exception))
            {
                if (ex != null)
                {
                    Assert.Fail("Exception " + ex.GetType().ToString() + " caught: " + ex.Message);
                    return;
                }

                // ReadOnly is cleared only on the success path, just before the file is written.
                File.SetAttributes(input.FilePath, File.GetAttributes(input.FilePath) & ~FileAttributes.ReadOnly);


                IUpdatedFileProperty[] updatedFileProps;
                IProviderPropertyResult[] resultProps;

                // Builds one property input from the new definition's PropId, PropSetId and data
                // type, using the value from the XML, and passes no options dictionary.
                UpdateFilePropertiesTest(input.FilePath,

                        new IFilePropertyIn[1] {_providerTypesFactory.CreateFilePropertyIn(filePropDef.PropId,
                                                                    filePropDef.PropSetId,
                                                                    filePropDef.PropertyDataType,
                                                                    input.Value)},
                        null,
                        out updatedFileProps,
                        out resultProps,
                        out ex);

                // compare hidden result
                if (xmlExpectedUpdatedResultFile != null)
                {

                    UpdatedFilePropResultObject expResult =
                        Helper.ReadXml<UpdatedFilePropResultObject>(xmlExpectedUpdatedResultFile);
                    // The data-type list becomes an excluder here, so the same types are skipped
                    // in the updated-result comparison and in the reread below.
                    Contract.CompareUpdatedFilePropResults(updatedFileProps, expResult, ExcludeFilePropertyByDataTypeEnum(dataTypeToBeExclude));
                }

                // Assert the saved information on the updated file with the expected file information
                GetFilePropertiesTest(xmlExpectedFile, dataTypeToBeExclude);
            }
            else
            {
                // On the failure path no value is written; only the exception's full type name is
                // checked, ignoring case.
                Assert.IsNotNull(ex, "Result did not catch any exception");
                Assert.IsTrue(ex.GetType().ToString().Equals(input.Exception, StringComparison.InvariantCultureIgnoreCase), "Exception " + ex.GetType().ToString() + " is caught");
            }
        }

        /// <summary>
        /// Create custom property definition test
        /// </summary>
        /// <param name="fileToUse">FilePath</param>
        /// <param name="displayName">Display name for custom property</param>
        /// <param name="dataType">Datatype field for custom property</param>
        /// <param name="ex">Exception for create custom property definition</param>
        public void CreateCustomPropertyDefinitionTest(string fileToUse, string displayName, DataTypeEnum dataType, out IFileProperty filePropDef, out Exception ex)
        {
            // Returns the definition and exception exactly as the service reports them, without
            // asserting anything.
            IFilePropertyDefinitionResult res = _prov.FilePropertyService.CreateCustomPropertyDefinition(displayName, dataType);
            filePropDef = res.FilePropertyDefinition;
            ex = res.Exception;
        }

        public void SupportUpdateTest(bool expected)
        {
            // Fails whenever the service's update support differs from the expected flag, in
            // either direction.
            Assert.IsTrue(expected == _prov.FilePropertyService.SupportsUpdate);
        }

        /// <summary>
        /// A null input gives an empty array. Otherwise each entry is rebuilt through the factory
        /// in its original order.
        /// </summary>
        private IFilePropertyIn[] ConvertFilePropertyIn(FilePropertyIn[] input)
        {
            List<IFilePropertyIn> result = new List<IFilePropertyIn>();

            if (input != null)
            {
                foreach (FilePropertyIn currentInput in input)
                {
                    result.Add(_providerTypesFactory.CreateFilePropertyIn(currentInput.PropId, currentInput.PropSetId,
                        currentInput.PropertyDataType, currentInput.Value));
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// The predicate returns true for properties to leave out of comparisons. The captured list
        /// is checked at each call, so a null list excludes nothing.
        /// </summary>
        private Predicate<IFileProperty> ExcludeFilePropertyByDataTypeEnum(IEnumerable<DataTypeEnum> dataTypeToBeExclude)
        {
            return prop =>
            {
                return ((dataTypeToBeExclude != null) && (dataTypeToBeExclude.Contains(prop.PropertyDataType)));
            };
        }      
    }
}
