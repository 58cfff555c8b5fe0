/*
 * Collects one nested class per add-in process, each holding a provider id string, a provider name
 * and a relative path to that add-in's executable. All paths use escaped backslashes; most sit
 * under AddInProcess, while Html and Sample sit under Testing\AddInProcess. The id strings mix
 * formats, with or without braces and in upper or lower case. Guid parsing accepts all of these
 * forms, but a plain string comparison treats two spellings of one GUID as different, so parsed
 * values are the reliable way to compare.
 */
namespace JALVIREX.Shared
{
	internal static class ProviderConstants
	{
		/// <summary>
		/// The leading underscore is needed because a C# identifier cannot begin with a digit; the
		/// folder in the path is 3dsMax.
		/// </summary>
		public static class _3dsMax
        {
			public const string ProviderIdString = "f4b6ef3a-d8d6-4dd1-b086-88edfac68e7f";
			public const string ProviderName = "Autodesk 3dsMax® plugin";
			public const string RelativePath = "AddInProcess\\3dsMax\\JALVIREX.AddInProcess.3dsMax.exe";
        }
		public static class Alias
        {
			public const string ProviderIdString = "53c042f2-2fcf-41bb-abe9-9c720bf7169f";
			/// <summary>
			/// This name, like those for FeatureCAM, OMV, PowerInspect and PowerMill, is a short
			/// identifier rather than a display title like the other entries use.
			/// </summary>
			public const string ProviderName = "AliasFOP";
			public const string RelativePath = "AddInProcess\\Alias\\JALVIREX.AddInProcess.Alias.exe";
        }
		/// <summary>
		/// The folder and executable here are spelled AutoCAD, which differs in case from the class
		/// name.
		/// </summary>
		public static class AutoCad
        {
			/// <summary>
			/// This id and the Showcase id differ only in their final hex digit, and each id must
			/// stay unique.
			/// </summary>
			public const string ProviderIdString = "{E0AFF62A-CEB7-4B2E-B710-90AD2CB8BFD3}";
			public const string ProviderName = "Autodesk AutoCAD® plugin";
			public const string RelativePath = "AddInProcess\\AutoCAD\\JALVIREX.AddInProcess.AutoCAD.exe";
        }
		public static class FeatureCAM
        {
			public const string ProviderIdString = "b54ff45e-3fd5-4187-9c91-708510e3d3c0";
			public const string ProviderName = "FeatureCAMProvider";
			public const string RelativePath = "AddInProcess\\FeatureCAM\\JALVIREX.AddInProcess.FeatureCAM.exe";
        }
		public static class Html
        {
			public const string ProviderIdString = "{EAA8ED39-6360-4151-B0E6-86B7D40AF8FD}";
			public const string ProviderName = "Html plugin";
			public const string RelativePath = "Testing\\AddInProcess\\Html\\JALVIREX.AddInProcess.Html.exe";
        }
		public static class IFilter
        {
			/// <summary>
			/// Unlike the other bare ids, this one is upper-case; it still parses as a Guid.
			/// </summary>
			public const string ProviderIdString = "186B02F2-A679-492C-90FB-9494018AF036";
			public const string ProviderName = "Autodesk® JALVIREX plugin for IFilter";
			public const string RelativePath = "AddInProcess\\IFilter\\JALVIREX.AddInProcess.IFilter.exe";
        }
		public static class Inventor
        {
			public const string ProviderIdString = "{8373CCDD-82C6-4D9F-9430-FCB3F9CEC0DE}";
			public const string ProviderName = "Autodesk Inventor® plugin";
			public const string RelativePath = "AddInProcess\\Inventor\\JALVIREX.AddInProcess.Inventor.exe";
        }
		public static class MSOffice
        {
			public const string ProviderIdString = "{E8C8CD53-69A5-4D51-AB48-9C279120D44B}";
			public const string ProviderName = "Autodesk® JALVIREX plugin for Microsoft® Office";
			public const string RelativePath = "AddInProcess\\MSOffice\\JALVIREX.AddInProcess.MSOffice.exe";
        }
		public static class MSOfficeOpenXml
        {
			public const string ProviderIdString = "{AB50FB9E-5E1E-41B4-9E3E-FF172465BF1A}";
			public const string ProviderName = "Autodesk® JALVIREX plugin for Microsoft® Open XML";
			public const string RelativePath = "AddInProcess\\MSOfficeOpenXml\\JALVIREX.AddInProcess.MSOfficeOpenXml.exe";
        }
		public static class OMV
        {
			public const string ProviderIdString = "ef401981-2074-4d42-845d-b88c56017e10";
			public const string ProviderName = "OMVProvider";
			public const string RelativePath = "AddInProcess\\OMV\\JALVIREX.AddInProcess.OMV.exe";
        }
		public static class Outlook
        {
			public const string ProviderIdString = "{F42E5827-21E1-4B3E-9B37-84E555F8740C}";
			public const string ProviderName = "Autodesk® JALVIREX plugin for Microsoft® Outlook";
			public const string RelativePath = "AddInProcess\\Outlook\\JALVIREX.AddInProcess.Outlook.exe";
        }
		public static class PowerInspect
        {
			public const string ProviderIdString = "79056583-0349-48fc-9418-f9c5c6d3bf33";
			public const string ProviderName = "PowerInspectProvider";
			public const string RelativePath = "AddInProcess\\PowerInspect\\JALVIREX.AddInProcess.PowerInspect.exe";
        }
		public static class PowerMill
        {
			public const string ProviderIdString = "51c7e518-a54f-41ba-b86f-57c06ab68052";
			public const string ProviderName = "PowerMillProvider";
			public const string RelativePath = "AddInProcess\\PowerMill\\JALVIREX.AddInProcess.PowerMill.exe";
        }
		public static class Sample
        {
			public const string ProviderIdString = "{235CC3BB-B09F-41C1-9054-610A7B5855AD}";
			public const string ProviderName = "Sample plugin";
			public const string RelativePath = "Testing\\AddInProcess\\Sample\\JALVIREX.AddInProcess.Sample.exe";
        }
		public static class Showcase
        {
			public const string ProviderIdString = "{E0AFF62A-CEB7-4B2E-B710-90AD2CB8BFD4}";
			public const string ProviderName = "Autodesk Showcase® plugin";
			public const string RelativePath = "AddInProcess\\Showcase\\JALVIREX.AddInProcess.Showcase.exe";
        }
		public static class SolidWorks
        {
			public const string ProviderIdString = "{FE735E20-7DE2-4152-9848-E9F5560E2ED1}";
			public const string ProviderName = "Autodesk® JALVIREX plugin for SOLIDWORKS®";
			public const string RelativePath = "AddInProcess\\SolidWorks\\JALVIREX.AddInProcess.SolidWorks.exe";
        }
		public static class VRED
        {
			/// <summary>
			/// This entry must match Identity.ProviderIdString and Identity.ProviderName in the
			/// VRED add-in, because the two are maintained separately.
			/// </summary>
			public const string ProviderIdString = "7fb67551-ed82-4479-ad7c-7dec3aff9e53";
			public const string ProviderName = "Autodesk VRED® plugin";
			public const string RelativePath = "AddInProcess\\VRED\\JALVIREX.AddInProcess.VRED.exe";
        }
	}
}
