/*
 * Converts service-contract property results into the test-side ProviderPropertyResult type,
 * keeping order and length. Rooted path values are rewritten relative to the assembly directory,
 * except those under C:\WINDOWS.
 */
using JALVIREX.SDK.UnitTest.DataType;
using JALVIREX.SDK.UnitTest.Utils;
using System.IO;

namespace JALVIREX.Testing.Common
{      
    public class TestUtil
    {
        protected static string GetRelativePathExceptFontFiles(string rootDir, string fullPath)
        {
            // Upper-casing makes the prefix check ignore case, so c:\windows\fonts\a.ttf is
            // returned unchanged.
            if (fullPath.ToUpper().StartsWith(@"C:\WINDOWS"))
                return fullPath;

            return Helper.GetRelativePath(rootDir, fullPath);
        }

        public static ProviderPropertyResult[] ConvertServiceContractProvPropResToProvPropResult(JALVIREX.Service.Contracts.ProviderPropertyResult[] resultProperties)
        {
            // The output has one element per input element, so a null input array throws at
            // Length.
            ProviderPropertyResult[] retValue = new ProviderPropertyResult[resultProperties.Length];
            for (int i = 0; i < retValue.Length; i++)
            {
                retValue[i] = new ProviderPropertyResult();
                retValue[i].IsGlobal = resultProperties[i].IsGlobal;
                retValue[i].Name = resultProperties[i].Name;

                // Path.IsPathRooted is true for C:\a\b and for \a, but not for abc, which is
                // copied as it stands.
                if (Path.IsPathRooted(resultProperties[i].Value))
                {
                    retValue[i].Value = GetRelativePathExceptFontFiles(Autodesk.Common.IO.Directory.AssemblyDirectory, resultProperties[i].Value);
                }
                else
                {
                    retValue[i].Value = resultProperties[i].Value;
                }
            }
            return retValue;
        }
    }
}
