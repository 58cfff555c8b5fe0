/*
 * Supplies a fixed in-code list of add-in descriptions, each with a display name, an id string and
 * an executable path relative to the add-in root folder. GetAllAddInInfos builds a new array on
 * every call through Create. Create wraps the path in a FileRelativePath and marks the entry
 * required unless told otherwise.
 */
using Autodesk.Common.IO;
using System.Collections.Generic;

namespace JALVIREX.Core.gRPC.AddIn
{
    internal sealed class HardCodedAddInInfos
    {
        public IEnumerable<IAddInInfo> GetAllAddInInfos()
        {
            // Two entries, the sample and HTML ones under Testing, pass false and are optional, so
            // AddInStore keeps them only when their executable exists. Every other entry is kept
            // regardless. The \x00ae escape in the names is the registered-trademark sign. Id
            // strings are passed through as written: some are braced uppercase and some bare
            // lowercase, with no normalization here.
            return new[]
            {
                Create("Autodesk AutoCAD\x00ae plugin",           "{E0AFF62A-CEB7-4B2E-B710-90AD2CB8BFD3}", "AddInProcess\\AutoCAD\\JALVIREX.AddInProcess.AutoCAD.exe"),
                Create("Autodesk Inventor\x00ae plugin",          "{8373CCDD-82C6-4D9F-9430-FCB3F9CEC0DE}", "AddInProcess\\Inventor\\JALVIREX.AddInProcess.Inventor.exe"),
                Create("Sample plugin",                           "{235CC3BB-B09F-41C1-9054-610A7B5855AD}", "Testing\\AddInProcess\\Sample\\JALVIREX.AddInProcess.Sample.exe", false),
                Create("Html plugin",                             "{EAA8ED39-6360-4151-B0E6-86B7D40AF8FD}", "Testing\\AddInProcess\\Html\\JALVIREX.AddInProcess.Html.exe", false),
                Create("Autodesk\x00ae JALVIREX plugin for Microsoft\x00ae Office",           "{E8C8CD53-69A5-4D51-AB48-9C279120D44B}", "AddInProcess\\MSOffice\\JALVIREX.AddInProcess.MSOffice.exe"),
                Create("Autodesk\x00ae JALVIREX plugin for Microsoft\x00ae Open XML",         "{AB50FB9E-5E1E-41B4-9E3E-FF172465BF1A}", "AddInProcess\\MSOfficeOpenXml\\JALVIREX.AddInProcess.MSOfficeOpenXml.exe"),
                Create("Autodesk\x00ae JALVIREX plugin for Microsoft\x00ae Outlook",          "{F42E5827-21E1-4B3E-9B37-84E555F8740C}", "AddInProcess\\Outlook\\JALVIREX.AddInProcess.Outlook.exe"),
                Create("Autodesk Showcase\x00ae plugin",          "{E0AFF62A-CEB7-4B2E-B710-90AD2CB8BFD4}", "AddInProcess\\Showcase\\JALVIREX.AddInProcess.Showcase.exe"),
                Create("Autodesk\x00ae JALVIREX plugin for SOLIDWORKS\x00ae",        "{FE735E20-7DE2-4152-9848-E9F5560E2ED1}", "AddInProcess\\SolidWorks\\JALVIREX.AddInProcess.SolidWorks.exe"),
                Create("Autodesk 3dsMax\x00ae plugin",            "f4b6ef3a-d8d6-4dd1-b086-88edfac68e7f", "AddInProcess\\3dsMax\\JALVIREX.AddInProcess.3dsMax.exe"),
                Create("AliasFOP",                                "53c042f2-2fcf-41bb-abe9-9c720bf7169f", "AddInProcess\\Alias\\JALVIREX.AddInProcess.Alias.exe"),
                Create("FeatureCAMProvider",                      "b54ff45e-3fd5-4187-9c91-708510e3d3c0", "AddInProcess\\FeatureCAM\\JALVIREX.AddInProcess.FeatureCAM.exe"),
                Create("OMVProvider",                             "ef401981-2074-4d42-845d-b88c56017e10", "AddInProcess\\OMV\\JALVIREX.AddInProcess.OMV.exe"),
                Create("PowerInspectProvider",                    "79056583-0349-48fc-9418-f9c5c6d3bf33", "AddInProcess\\PowerInspect\\JALVIREX.AddInProcess.PowerInspect.exe"),
                Create("PowerMillProvider",                       "51c7e518-a54f-41ba-b86f-57c06ab68052", "AddInProcess\\PowerMill\\JALVIREX.AddInProcess.PowerMill.exe"),
                Create("Autodesk VRED\x00ae plugin",              "7fb67551-ed82-4479-ad7c-7dec3aff9e53", "AddInProcess\\VRED\\JALVIREX.AddInProcess.VRED.exe"),
                Create("Autodesk\x00ae JALVIREX plugin for IFilter", "186B02F2-A679-492C-90FB-9494018AF036", "AddInProcess\\IFilter\\JALVIREX.AddInProcess.IFilter.exe")
            };
        }

        /// <summary>
        /// isRequired defaults to true, so an entry is optional only when false is passed
        /// explicitly. Paths use backslash separators exactly as written.
        /// </summary>
        private static AddInInfo Create(string name, string id, string relativePath, bool isRequired = true)
        {
            // The raw string is wrapped before AddInInfo is built, so AddInInfo receives a typed
            // relative path.
            FileRelativePath fileRelativePath = new FileRelativePath(relativePath);
            return new AddInInfo(name, id, fileRelativePath, isRequired);
        }
    }
}
