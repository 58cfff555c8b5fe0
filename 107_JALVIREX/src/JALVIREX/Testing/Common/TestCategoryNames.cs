/*
 * Holds string constants used as test category names, grouped by kind of test run (performance,
 * provider, smoke, system, service) into nested static classes. Most values are product plus group
 * plus "Tests", so "Html" in PerformanceTests gives "HtmlPerformanceTests" and the same product in
 * two groups still yields distinct strings. Because these are const, the values are copied into
 * referencing code at build time, so a changed value only reaches that code once it is rebuilt.
 */
namespace JALVIREX.Testing.Common
{
    public static class TestCategoryNames
    {
        public static class PerformanceTests
        {
            public const string AutoCADTests = "AutoCADPerformanceTests";
            public const string HtmlTests = "HtmlPerformanceTests";
            public const string IFilterTests = "IFilterPerformanceTests";
            public const string InventorTests = "InventorPerformanceTests";
            public const string MSOfficeTests = "MSOfficePerformanceTests";
            public const string MSOfficeOpenXmlTests = "MSOfficeOpenXmlPerformanceTests";
            public const string OutlookTests = "OutlookPerformanceTests";
            public const string SampleTests = "SamplePerformanceTests";
            public const string SolidworksTests = "SolidworksPerformanceTests";
        }

        public static class ProviderTests
        {
            public const string AutoCADTests = "AutoCADProviderTests";
            public const string HtmlTests = "HtmlProviderTests";
            public const string IFilterTests = "IFilterProviderTests";
            public const string InventorTests = "InventorProviderTests";
            /// <summary>
            /// Unlike its siblings this value has no "ProviderTests" suffix and equals
            /// SmokeTests.InventorDWGTests and SystemTests.InventorDwgTests, so selecting this
            /// category picks up tests tagged from any of the three groups.
            /// </summary>
            public const string InventorDwgTests = "InventorDwgTests";
            public const string MSOfficeTests = "MSOfficeProviderTests";
            public const string MSOfficeOpenXmlTests = "MSOfficeOpenXmlProviderTests";
            public const string OutlookTests = "OutlookProviderTests";
            public const string SampleTests = "SampleProviderTests";
            public const string SolidworksTests = "SolidworksProviderTests";
            public const string CommonTests = "CommonProviderTests";
        }

        public static class SmokeTests
        {
            public const string AutoCADTests = "AutoCADSmokeTests";
            /// <summary>
            /// The member name capitalises DWG, but the value is the same "InventorDwgTests" string
            /// used in ProviderTests and SystemTests.
            /// </summary>
            public const string InventorDWGTests = "InventorDwgTests";
            public const string HtmlTests = "HtmlSmokeTests";
            public const string IFilterTests = "IFilterSmokeTests";
            public const string InventorTests = "InventorSmokeTests";
            public const string MSOfficeTests = "MSOfficeSmokeTests";
            public const string MSOfficeOpenXmlTests = "MSOfficeOpenXmlSmokeTests";
            public const string OutlookTests = "OutlookSmokeTests";
            public const string SampleTests = "SampleSmokeTests";
            public const string SolidworksTests = "SolidworksSmokeTests";
            public const string ShowcaseTests = "ShowcaseSmokeTests";
        }

        public static class SystemTests
        {
            /// <summary>
            /// The leading underscore is required because a C# identifier cannot start with a
            /// digit; the string value keeps the underscore as well.
            /// </summary>
            public const string _3dsMaxTests = "_3dsMaxSystemTests";
            public const string AliasTests = "AliasSystemTests";
            public const string AutoCADTests = "AutoCADSystemTests";
            /// <summary>
            /// The value does not follow the member name: it is
            /// "AutoCADCustomerDataPerformanceTests", a performance-style category placed in the
            /// system group.
            /// </summary>
            public const string AutoCADDedicatedPerfTests = "AutoCADCustomerDataPerformanceTests";
            public const string FeatureCAMTests = "FeatureCAMSystemTests";
            public const string HtmlTests = "HtmlSystemTests";
            public const string IFilterTests = "IFilterSystemTests";
            public const string InventorTests = "InventorSystemTests";
            public const string InventorDwgTests = "InventorDwgTests";
            public const string MSOfficeTests = "MSOfficeSystemTests";
            public const string MSOfficeOpenXmlTests = "MSOfficeOpenXmlSystemTests";
            public const string OutlookTests = "OutlookSystemTests";
            /// <summary>
            /// This value and the last three of this class carry no "SystemTests" suffix, so a
            /// filter built on that suffix would not match them.
            /// </summary>
            public const string OMVTests = "OMVTests";
            public const string PowerInspectTests = "PowerInspectSystemTests";
            public const string PowerMillTests = "PowerMillSystemTests";
            public const string SampleTests = "SampleSystemTests";
            public const string SolidworksTests = "SolidworksSystemTests";
            public const string VREDTests = "VREDSystemTests";
            public const string ProviderPropertiesTests = "ProviderPropertiesTests";
            public const string ExtensionFuzzingTests = "ExtensionFuzzingTests";
            public const string GeneralTests = "GeneralTests";
        }

        /// <summary>
        /// Values here equal their member names and carry no group suffix.
        /// </summary>
        public static class WcfServiceTests
        {
            public const string ServiceConfigTests = "ServiceConfigTests";
            public const string JalvirexServiceManagerTests = "JalvirexServiceManagerTests";
            public const string JalvirexCoreInitializerTests = "JalvirexCoreInitializerTests";
        }
    }
}
