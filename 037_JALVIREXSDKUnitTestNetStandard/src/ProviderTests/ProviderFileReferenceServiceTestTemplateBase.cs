/*
 * Drives a provider's FileReferenceService through get and update calls and asserts the outcomes,
 * often against cases read from XML files. The XML overload of GetReferencesTest resolves the
 * case's file path against the XML file's location. It then calls the core overload, which builds
 * a source file through the factory, checks that the file's CRC32 is unchanged, and returns
 * references, the exception and result properties for comparison. UpdateReferencesTest switches to
 * the path from Helper.BackupFile, clears ReadOnly, raises pre and post events around the update
 * and checks the exception. It then runs the XML get check on a second file.
 */
using static JALVIREX.SDK.UnitTest.NetStandard.FilePropertyUtils;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.SDK.UnitTest.NetStandard.DataType;
using JALVIREX.SDK.UnitTest.NetStandard.Utils;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Common.Algorithms;

namespace JALVIREX.SDK.UnitTest.NetStandard.ProviderTests
{
	/// <summary>
	/// Both collaborators come from the caller and are kept for the instance's lifetime; every test
	/// reads _prov.FileReferenceService directly.
	/// </summary>
	public class ProviderFileReferenceServiceTestTemplateBase
	{
		private readonly IFileOperationProviderTypesFactory _providerTypesFactory;
		private readonly IFileOperationProvider _prov;

		public ProviderFileReferenceServiceTestTemplateBase(IFileOperationProviderTypesFactory providerTypesFactory, IFileOperationProvider provider)
		{
			_providerTypesFactory = providerTypesFactory;
			_prov = provider;
		}

        /// <summary>
        /// Forwards both arguments to the service with no checks or changes.
        /// </summary>
        public void SetProperties(IProviderProperty[] properties, List<string> values)
        {
            _prov.FileReferenceService.SetProperties(properties, values);
        }

		/// <summary>
		/// Raised only by UpdateReferencesTest, before and after the provider call, with the path
		/// of the file being updated.
		/// </summary>
		public event EventHandler<UpdateReferenceEventArgs> UpdateReferencePreValidationEvent;
        public event EventHandler<UpdateReferenceEventArgs> UpdateReferencePostValidationEvent;

		public void GetReferencesTest(string fileToUse, IDictionary<string,string> props, out IFileReference[] fileRefs,
            out Exception ex, out IProviderPropertyResult[] resultProperty)
        {
            var sourceFile = _providerTypesFactory.CreateSourceFile(fileToUse);
            // The CRC32 is taken before the call and compared after it, so GetReferences must
            // leave the file's bytes untouched or the assertion fails.
            var beforeCrc = Checksum.CalculateCrc32(fileToUse);
            var getReferencesResult = _prov.FileReferenceService.GetReferences(sourceFile, props);
            Assert.AreEqual(beforeCrc, Checksum.CalculateCrc32(fileToUse), "File is changed after get file properties for file " + fileToUse);
            ex = getReferencesResult.Exception;
            // ToArray copies the returned sequences into arrays, so callers hold snapshots that do
            // not depend on the result object.
            fileRefs = getReferencesResult.References.ToArray();
            resultProperty = getReferencesResult.ResultProperties.ToArray();
        }

        public void GetReferencesTest(string fileToUse, int expectedNoRef, out Exception ex)
        {
            IFileReference[] result;
            IProviderPropertyResult[] resultProp;
            GetReferencesTest(fileToUse, null, out result, out ex, out resultProp);
            // Passes when the reference count equals expectedNoRef; for example, an empty array
            // with expectedNoRef 0 gives Length 0 == 0.
            Assert.IsTrue((result == null && expectedNoRef == 0) || result.Length == expectedNoRef);
        }

        public void GetReferencesTest(string xmlFile)
        {
            var input = Helper.ReadXml<GetRefObject>(xmlFile);
            // input.Directory holds the path of the file under test; here it is resolved against
            // the XML file's full path, with conversion to absolute requested, before the
            // existence check.
            input.Directory = Helper.GetAbsolutePath(System.IO.Path.GetFullPath(xmlFile), input.Directory, true);
            Assert.IsTrue(System.IO.File.Exists(input.Directory), string.Format("File {0} does not exist", input.Directory));

            IFileReference[] result;
            Exception ex;
            IProviderPropertyResult[] resultProp;
            GetReferencesTest(input.Directory, Helper.ConvertKVPairToDict(input.Props), out result, out ex, out resultProp);
            // When ExpectedEx is null this passes whatever ex is; otherwise ex's full type name,
            // such as System.IO.IOException, must match ExpectedEx, ignoring case.
            Assert.IsTrue((input.ExpectedEx == null || (ex != null && ex.GetType().ToString().Equals(input.ExpectedEx, StringComparison.InvariantCultureIgnoreCase))), "Expected exception is different from result");

            // References are compared only when the call raised no exception, but result
            // properties are compared in every case.
            if (ex == null)
            {
                CompareFileRefsArray(result, input.Refs, input.Directory);
            }

            Contract.CompareResultProperties(resultProp, input.ResultProperties);
        }

        /// <summary>
        /// Each path is plain concatenation, e.g. testFilePath "C:\\t\\" plus "bad" plus ".ext";
        /// every file must return no references and an exception whose message contains
        /// exceptionMsg.
        /// </summary>
        public void GetReferences_fuzzingTest(string[] supportedExtensions, string testFilePath, string testFileName, string exceptionMsg)
        {
            foreach (var ext in supportedExtensions)
            {
                Exception ex;
                GetReferencesTest(testFilePath + testFileName + ext, 0, out ex);
                Assert.IsTrue(ex.Message.Contains(exceptionMsg), string.Format("Fuzzing Test failed for the extension {0}", ext));
            }
        }

        public void UpdateReferencesTest(string fileToUse, IFileReferenceIn[] references, IDictionary<string, string> properties,
            out IUpdatedFileReference[] updateRefs, out IProviderPropertyResult[] resultProps, out Exception ex)
        {
			// The null checks make both events optional; with no subscribers only the provider
			// call runs.
			if (UpdateReferencePreValidationEvent != null)
			{
                UpdateReferencePreValidationEvent(this, new UpdateReferenceEventArgs(fileToUse));
			}

            var sourceFile = _providerTypesFactory.CreateSourceFile(fileToUse);
            // Unlike the get path, no checksum wraps this call.
            var res = _prov.FileReferenceService.UpdateReferences(sourceFile, references, properties);
            ex = res.Exception;
            updateRefs = res.UpdatedReferences.ToArray();
            resultProps = res.ResultProperties.ToArray();

            // Raised only after the result arrays are built; if any step above throws, subscribers
            // never see the post event.
            if (UpdateReferencePostValidationEvent != null)
            {
                UpdateReferencePostValidationEvent(this, new UpdateReferenceEventArgs(fileToUse));
            }
        }

        public void UpdateReferencesTest(string xmlInputFile, string xmlExpectedFile)
        {
            var input = Helper.ReadXml<UpdateRefObject>(xmlInputFile);
            input.Directory = Helper.GetAbsolutePath(System.IO.Path.GetFullPath(xmlInputFile), input.Directory, true);
            Assert.IsTrue(System.IO.File.Exists(input.Directory), string.Format("File {0} does not exist", input.Directory));
            // From here the test works on the path BackupFile returns; the & ~ clears only the
            // ReadOnly bit and keeps the file's other attributes.
            input.Directory = Helper.BackupFile(input.Directory);
            File.SetAttributes(input.Directory, File.GetAttributes(input.Directory) &~ FileAttributes.ReadOnly);

            IUpdatedFileReference[] result;
            IProviderPropertyResult[] resultProp;
            Exception ex;
            // The input references' paths are resolved against the path of the file under test
            // before the factory creates them.
            UpdateReferencesTest(input.Directory, ConvertFileRefIn(input.Refs, input.Directory), Helper.ConvertKVPairToDict(input.Props),
                                out result, out resultProp, out ex);

            // Result properties are compared before the exception check, so a mismatch here fails
            // first.
            Contract.CompareResultProperties(resultProp, input.ResultProperties);

            // An empty or null Exception means none is expected, and any exception fails with its
            // type and message; otherwise its full type name must match, ignoring case.
            if (string.IsNullOrEmpty(input.Exception))
            {
                if (ex != null)
                    Assert.Fail("Exception " + ex.GetType() + " caught: " + ex.Message);
            }
            else
            {
                Assert.IsNotNull(ex, "Result did not catch any exception");
                Assert.IsTrue(ex.GetType().ToString().Equals(input.Exception, StringComparison.InvariantCultureIgnoreCase), "Exception " + ex.GetType() + " is caught");
            }

            GetReferencesTest(xmlExpectedFile);
        }

        /// <summary>
        /// A null input gives an empty array; each path is resolved against rootDirectory, with
        /// ConvertToAbsolutePath defaulting to true, and null is passed as the factory's third
        /// argument.
        /// </summary>
        private IFileReferenceIn[] ConvertFileRefIn(FileReferenceIn[] input, string rootDirectory)
        {
            var result = new List<IFileReferenceIn>();
            if (input != null)
                foreach (FileReferenceIn inp in input)
                    result.Add(_providerTypesFactory.CreateFileReferenceIn(inp.RefID, Helper.GetAbsolutePath(rootDirectory, inp.Path, inp.ConvertToAbsolutePath ?? true), null));
            return result.ToArray();
        }

        private void CompareFileRefsArray(IFileReference[] result, DataType.FileReference[] expected, string rootDirectory)
        {
            // A null result counts as zero references. Totals are compared first, then entries
            // with blank paths are dropped from both lists and the counts are compared again.
            var length = result != null ? result.Length : 0;
            Assert.AreEqual(expected != null ? expected.Length : 0, length, "Expected value has different number of references");
            if (length == 0)
                return;
            var resultRef = new List<IFileReference>(result);
            var expectedRef = new List<DataType.FileReference>(expected);
            // remove content with no filename
            resultRef.RemoveAll((o) => string.IsNullOrWhiteSpace(o.Path));
            expectedRef.RemoveAll((o) => string.IsNullOrWhiteSpace(o.Path.Name));
            Assert.AreEqual(expectedRef.Count, resultRef.Count, "Expected value has different number of Reference");
            foreach (DataType.FileReference valExpected in expectedRef)
            {
                var refFullPath = Helper.GetAbsolutePath(rootDirectory, valExpected.Path.Name, valExpected.Path.ConvertToAbsolute ?? true);
                // Matches by full path, ignoring case, and removes each matched result. If two
                // expected entries share one path, the second finds nothing and fails.
                var refResult = resultRef.Where((o) => o.Path.Equals(refFullPath, StringComparison.InvariantCultureIgnoreCase));
                // Count() runs the Where query again each time; two or more results with the same
                // path fail the test.
                if (refResult.Count() >= 2)
                    Assert.Fail("There is 2 references have the same path: " + refFullPath + " returned by provider");
                else if (refResult.Count() == 1)
                {
                    CompareFileRef(refResult.FirstOrDefault(), valExpected, rootDirectory);
                    resultRef.Remove(refResult.FirstOrDefault());
                }
                else
                    Assert.Fail("Reference Path: " + valExpected.Path.Name + " was not returned by provider");    
            }
        }

        private void CompareFileRef (IFileReference result, DataType.FileReference expected, string rootDirectory)
        {
            // Each expected field is checked only when it is set, so a null StoredPath, RefID or
            // UpdateSupportedType skips that check.
            if (expected.StoredPath != null)
            {
                var expectedStoredPath = Helper.GetAbsolutePath(rootDirectory, expected.StoredPath.Value.Name, expected.StoredPath.Value.ConvertToAbsolute ?? true);
                Assert.IsTrue(result.StoredPath.Equals(expectedStoredPath, StringComparison.InvariantCultureIgnoreCase),
                              "StoredPath " + result.StoredPath + " is incorrect for reference with RefId = " + result.RefId);
            }
            if (expected.RefID != null)
                Assert.IsTrue(result.RefId.Equals(expected.RefID, StringComparison.InvariantCultureIgnoreCase),
                              "The returned ref id '" + result.RefId + "' does not match the expected ref id '" + expected.RefID + "' for the reference '" + result.StoredPath + "' in file '" + rootDirectory + "'.");
            if (expected.UpdateSupportedType != null)
                Assert.IsTrue(result.UpdateSupportType == expected.UpdateSupportedType,
                              "UpdateSupportType " + result.UpdateSupportType.ToString() + " is incorrect for reference with RefId = " + result.RefId);
            // Metadata counts must match exactly, each expected key must exist, and values are
            // compared ignoring case; null or empty expected metadata skips all of this.
            if (expected.Metadata != null && expected.Metadata.Count > 0)
            {
                Assert.IsFalse((result.Metadata == null || result.Metadata.Count == 0));
                var expectedMetadataDictionary = Helper.ConvertKVPairToDict(expected.Metadata);
                Assert.IsTrue(result.Metadata.Count == expectedMetadataDictionary.Count, "Metadata has different count for reference with RefId = " + result.RefId);
                foreach (var item in expectedMetadataDictionary)
                {
                    String resultValue;
                    Assert.IsTrue(result.Metadata.TryGetValue(item.Key, out resultValue), "Key " + item.Key + " does not exist in Metadata with RefId = " + result.RefId);
                    Assert.IsTrue(resultValue.Equals(item.Value, StringComparison.InvariantCultureIgnoreCase), "Value " + resultValue + " is different in Metadata with RefId = " + result.RefId);
                }
            }
        }

		/// <summary>
		/// Asserts that the service's SupportsUpdate flag equals the expected value.
		/// </summary>
		public void SupportUpdateTest(bool expected)
		{
            Assert.IsTrue(expected == _prov.FileReferenceService.SupportsUpdate);
        }
	}
}
