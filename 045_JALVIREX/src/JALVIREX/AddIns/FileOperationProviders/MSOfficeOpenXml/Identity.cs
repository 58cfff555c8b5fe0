/*
 * Holds the fixed GUID and display name that identify this Open XML file property provider.
 */
using System;

namespace JALVIREX.AddIns.FileOperationProviders.MSOfficeOpenXml
{
    internal static class Identity
    {
        public static readonly Guid ProviderId = new Guid("{AB50FB9E-5E1E-41B4-9E3E-FF172465BF1A}");
        public const string DisplayName = "Autodesk® JALVIREX plugin for Microsoft® Open XML";
    }
}
