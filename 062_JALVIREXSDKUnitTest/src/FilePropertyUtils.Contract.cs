/*
 * Checks add-in contract results against unit-test baselines by adapting the SDK's own test data
 * types to the NetStandard helpers. Each public Compare method converts the expected DataType
 * objects into their NetStandard counterparts, then hands the assertion to the same-named method
 * in SdkUtStd.FilePropertyUtils.Contract. The two public Convert methods work in the other
 * direction, turning contract interface objects back into DataType objects. The class keeps no
 * state, and the private wrappers only forward to TypeConversionFactory.
 */
using JALVIREX.AddIns.Contracts;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Linq;
using SdkUtStd = JALVIREX.SDK.UnitTest.NetStandard;


namespace JALVIREX.SDK.UnitTest
{
    /// <summary>
    /// Provides utilities to support unit tests 
    /// </summary>
    public static partial class FilePropertyUtils
    {
        /// <summary>
        /// Defines the Contract class
        /// </summary>
        public static class Contract
        {
            #region Public Static Methods        
            /// <summary>
            /// Compares the provider property results
            /// </summary>
            /// <param name="actualResultProperties">Actual ProviderPropertyResult properties</param>
            /// <param name="expectedResultProperties">Expected ProviderPropertyResult properties</param>
            public static void CompareResultProperties(IProviderPropertyResult[] actualResultProperties, DataType.ProviderPropertyResult[] expectedResultProperties)
            {
                // A null expected array becomes an empty NetStandard array, so the delegate never
                // receives null for the expectation. Each element's InternalImpl already holds its
                // NetStandard form, so no factory call is needed.
                var expProperties = expectedResultProperties == null ? new NetStandard.DataType.ProviderPropertyResult[] { } : System.Array.ConvertAll(expectedResultProperties, x => x.InternalImpl);
                SdkUtStd.FilePropertyUtils.Contract.CompareResultProperties(actualResultProperties, expProperties);
            }

            /// <summary>
            /// Compares the file properties
            /// </summary>
            /// <param name="actualResult">Actual result from IPropertyProvider.GetFileProperties()</param>
            /// <param name="expectedResult">Expected result</param>
            public static void CompareFileProperties(IFileProperty[] actualResult, DataType.FileProperty[] expectedResult)
            {
                // The same null-to-empty rule applies here, but each FileProperty is converted
                // through TypeConversionFactory instead of an InternalImpl.
                var expResult = expectedResult == null ? new NetStandard.DataType.FileProperty[] { } : System.Array.ConvertAll(expectedResult, x => ConvertFilePropertyToNetStandard(x));
                SdkUtStd.FilePropertyUtils.Contract.CompareFileProperties(actualResult, expResult);
            }

            /// <summary>
            /// Compares the file property values
            /// </summary>
            /// <param name="actualResult">actual value</param>
            /// <param name="expectedResult">expected value</param>
            /// <param name="excluder">property excluder. used to exclude properties from comparison</param>
            public static void CompareFileProperties(IFileProperty[] actualResult, DataType.FileProperty[] expectedResult, System.Predicate<IFileProperty> excluder)
            {
                // Uses the same conversion as the two-argument overload; the excluder is passed to
                // the delegate unchanged.
                var expResult = expectedResult == null ? new NetStandard.DataType.FileProperty[] { } : System.Array.ConvertAll(expectedResult, x => ConvertFilePropertyToNetStandard(x));
                SdkUtStd.FilePropertyUtils.Contract.CompareFileProperties(actualResult, expResult, excluder);
            }

            /// <summary>
            /// Compares IUpdatedFileProperty results with the expected result
            /// </summary>
            /// <param name="actualResult">Actual result from IPropertyProvider.UpdateFileProperties()</param>
            /// <param name="expectedResult">Expected result</param>
            /// <param name="excluder">property excluder. used to exclude properties from comparison</param>
            public static void CompareUpdatedFilePropResults(IUpdatedFileProperty[] actualResult, DataType.UpdatedFilePropResultObject expectedResult, System.Predicate<IFileProperty> excluder)
            {
                // expectedResult itself is read with no null check, so it must not be null. Its
                // Props, ResultProperties and UpdatedFileProperties may be null, and each stays
                // null here rather than becoming empty. Props pairs are copied into
                // SerializableKeyValuePair entries in their original order.
                var expResultBld = new NetStandard.DataType.UpdatedFilePropResultObject
                {
                    FilePath = expectedResult.FilePath,
                    Name = expectedResult.Name,
                    Props = expectedResult.Props == null ? null : new System.Collections.Generic.List<NetStandard.Utils.SerializableKeyValuePair<string, string>>(expectedResult.Props.Select(x => new NetStandard.Utils.SerializableKeyValuePair<string, string>(x.Key, x.Value))),
                    Exception = expectedResult.Exception,
                    ResultProperties = expectedResult.ResultProperties == null ? null : System.Array.ConvertAll(expectedResult.ResultProperties, x => x.InternalImpl),
                    UpdatedFileProperties = expectedResult.UpdatedFileProperties == null ? null : System.Array.ConvertAll(expectedResult.UpdatedFileProperties, x => ConvertUpdatedFilePropertyToNetStandard(x))
                };

                // The rebuilt NetStandard object is the only expectation the delegate sees, so any
                // field not copied above is not compared.
                SdkUtStd.FilePropertyUtils.Contract.CompareUpdatedFilePropResults(actualResult, expResultBld, excluder);
            }

            /// <summary>
            /// Builds one DataType.UpdatedFileProperty for each input at the same index. The
            /// argument must not be null, because Length is read first.
            /// </summary>
            public static DataType.UpdatedFileProperty[] ConvertUpdFilePropToSDKUnitTestUpdFileProp(IUpdatedFileProperty[] updatedFileProps)
            {
                var updFileProps = new DataType.UpdatedFileProperty[updatedFileProps.Length];
                for(int i=0; i< updatedFileProps.Length; i++)
                {
                    // The null-conditional turns a missing exception into a null message; an
                    // exception that is present becomes its ToString text.
                    string exceptionMsg = updatedFileProps[i].Exception?.ToString();
                    // Status is passed as its underlying int value, and the nested Property is
                    // converted through ConvertFilePropToSDKUnitTestFileProp.
                    updFileProps[i] = new DataType.UpdatedFileProperty((int)updatedFileProps[i].Status, updatedFileProps[i].Description, exceptionMsg, ConvertFilePropToSDKUnitTestFileProp(updatedFileProps[i].Property));
                }
                return updFileProps;
            }

            public static DataType.FileProperty ConvertFilePropToSDKUnitTestFileProp(IFileProperty fileProp)
            {
                // Converts in two steps: the NetStandard helper first builds a NetStandard
                // FileProperty, and TypeConversionFactory.FromNetStandard then maps it to the SDK
                // DataType form.
                return ConvertFilePropertyFromNetStandard(SdkUtStd.FilePropertyUtils.Contract.ConvertFilePropToSDKUnitTestFileProp(fileProp));
            }
            #endregion

            #region Private Static Methods
            /// <summary>
            /// These wrappers give the ConvertAll lambdas a typed target, so the matching
            /// TypeConversionFactory overload is chosen for each direction.
            /// </summary>
            private static NetStandard.DataType.FileProperty ConvertFilePropertyToNetStandard(DataType.FileProperty source)
            {
                return DataType.TypeConversionFactory.ToNetStandard(source);
            }
            private static DataType.FileProperty ConvertFilePropertyFromNetStandard(NetStandard.DataType.FileProperty source)
            {
                return DataType.TypeConversionFactory.FromNetStandard(source);
            }

            private static NetStandard.DataType.UpdatedFileProperty ConvertUpdatedFilePropertyToNetStandard(DataType.UpdatedFileProperty source)
            {
                return DataType.TypeConversionFactory.ToNetStandard(source);
            }
            #endregion
        }
    }
}
