/*
 * Builds, once per object, the fixed list of provider properties that the AutoCAD file services
 * expose. Each is made through the types factory with its name, a fixed Guid, the String data
 * type, a resource description and a string default. The machine registry product key default is
 * the one value read from app settings at construction; the rest are constants. Callers read the
 * list through Array, which returns a fresh copy each time.
 */
using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using JALVIREX.Addins.FileServices.Common.DbxUtils;
using JALVIREX.Common.Contracts;

namespace JALVIREX.Addins.FileServices.AutoCAD
{
    #region Provider Properties

    public sealed class FileReferencesProviderProperties
    {
        #region Fields

        /// <summary>
        /// Must be assigned before the constructor reaches the machine registry key property,
        /// because setMPRKey reads it.
        /// </summary>
        private readonly IAppSettings _appSettings;

        /// <summary>
        /// Returns the optional Autocad.MachineRegistryProductKey setting, or an empty string when
        /// the setting is absent (null), so the property default is never null.
        /// </summary>
        private string setMPRKey()
        {
            return _appSettings.GetOptionalAppSettingValue("Autocad.MachineRegistryProductKey") ?? "";
        }
        /// <summary>
        /// Filled only in the constructor, in a fixed order. Array hands out copies, so callers
        /// can't change this list.
        /// </summary>
        private readonly List<IProviderProperty> _providerProperties = new List<IProviderProperty>();

        #endregion

        #region Constructor
        /// <summary>
        /// Throws ArgumentNullException if either argument is null, checking appSettings first. No
        /// property is created if either check fails.
        /// </summary>
        public FileReferencesProviderProperties(IFileOperationProviderTypesFactory typesFactory, IAppSettings appSettings)
        {
            _appSettings = appSettings ?? throw new ArgumentNullException("appSettings");
            if (null == typesFactory)
                throw new ArgumentNullException("typesFactory");
                
            // Search paths start empty. Like every entry except ReturnAutoCADFileType, it passes
            // true then false for the two booleans and false as the last argument.
            IProviderProperty providerProperty = typesFactory.CreateProviderProperty(DbxPropertyNames.SearchPaths, new Guid("{2FD94B7B-0932-4F7A-8E41-D46FE1E0E1FE}"),
                PropertyDataType.String, Resource.AcadPropDesc_SearchPaths, true, false, string.Empty, string.Empty, PropertyDataType.String, false);
            _providerProperties.Add(providerProperty);

            // The only default computed at run time. For example, with no setting configured it
            // becomes an empty string, the same as the user key below.
            providerProperty = typesFactory.CreateProviderProperty(DbxPropertyNames.MachineRegistryProductKey, new Guid("{C22AAEE7-5ED8-4316-BA56-4FC26C02649E}"),
                PropertyDataType.String, Resource.AcadPropDesc_MachineRegistryProductKey, true, false, setMPRKey(), string.Empty, PropertyDataType.String, false);
            _providerProperties.Add(providerProperty);

            providerProperty = typesFactory.CreateProviderProperty(DbxPropertyNames.UserRegistryProductKey, new Guid("{54197333-5287-48DB-A6E7-54B9069D710D}"),
                PropertyDataType.String, Resource.AcadPropDesc_UserRegistryProductKey, true, false, string.Empty, string.Empty, PropertyDataType.String, false);
            _providerProperties.Add(providerProperty);

            // The Include flags, UseStoredPaths and EnableXrefDumper are all typed as String, so
            // their defaults are the text "False" rather than booleans.
            providerProperty = typesFactory.CreateProviderProperty(DbxPropertyNames.IncludeFontFiles, new Guid("{F9633EA0-C186-443A-91B9-BA14D3AC9305}"),
                PropertyDataType.String, Resource.AcadPropDesc_IncludeFontFiles, true, false, "False", string.Empty, PropertyDataType.String, false);
            _providerProperties.Add(providerProperty);

            providerProperty = typesFactory.CreateProviderProperty(DbxPropertyNames.IncludePlotFiles, new Guid("{7E0D8C17-8498-4288-9010-FB122FE2BDA9}"),
                PropertyDataType.String, Resource.AcadPropDesc_IncludePlotFiles, true, false, "False", string.Empty, PropertyDataType.String, false);
            _providerProperties.Add(providerProperty);

            providerProperty = typesFactory.CreateProviderProperty(DbxPropertyNames.IncludePhotoMetricFiles, new Guid("{22E805D8-9BCE-4CB9-938F-A664075B6A0F}"),
                PropertyDataType.String, Resource.AcadPropDesc_IncludePhotometricFiles, true, false, "False", string.Empty, PropertyDataType.String, false);
            _providerProperties.Add(providerProperty);

            providerProperty = typesFactory.CreateProviderProperty(DbxPropertyNames.IncludeMaterialTextureFiles, new Guid("{04BFCA56-16FE-4E8C-ACCB-5E907877ED82}"),
                PropertyDataType.String, Resource.AcadPropDesc_IncludeMaterialTextureFiles, true, false, "False", string.Empty, PropertyDataType.String, false);
            _providerProperties.Add(providerProperty);

            providerProperty = typesFactory.CreateProviderProperty(DbxPropertyNames.IncludeReferenceMetadata, new Guid("{01437F38-EC37-4EFC-8D8A-17C53AEDF76A}"),
                PropertyDataType.String, Resource.AcadPropDesc_IncludeReferenceMetadata, true, false, "False", string.Empty, PropertyDataType.String, false);
            _providerProperties.Add(providerProperty);

            // Differs from every other entry: its second and last booleans are true, its default
            // is "True", and it names AutoCADFileTypeResult where the others pass string.Empty.
            providerProperty = typesFactory.CreateProviderProperty(ProviderPropertyNames.ReturnAutoCADFileType,
                new Guid("{48916F1D-9BF6-4861-932C-F5A094796897}"), PropertyDataType.String, Resource.AcadPropDesc_ReturnAutoCADFileType,
                true, true, "True", ProviderPropertyNames.AutoCADFileTypeResult, PropertyDataType.String, true);
            _providerProperties.Add(providerProperty);

            providerProperty = typesFactory.CreateProviderProperty(DbxPropertyNames.UseStoredPaths, new Guid("{DEB20C6A-4559-4258-A2A6-23DFBE1B8C7A}"),
                PropertyDataType.String, Resource.AcadPropDesc_UseStoredPaths, true, false, "False", string.Empty, PropertyDataType.String, false);
            _providerProperties.Add(providerProperty);

            providerProperty = typesFactory.CreateProviderProperty(DbxPropertyNames.EnableXrefDumper, new Guid("{AF72F871-F959-4140-B6DA-F3429E4F6F95}"),
                PropertyDataType.String, Resource.AcadPropDesc_EnableXrefDumper, true, false, "False", string.Empty, PropertyDataType.String, false);
            _providerProperties.Add(providerProperty);

        }
        #endregion

        /// <summary>
        /// Each read calls ToArray, so it returns a new array of the 11 entries in constructor
        /// order. Changes to the returned array don't affect this object.
        /// </summary>
        public IProviderProperty[] Array
        {
            get { return _providerProperties.ToArray(); }
        }
    }
    #endregion
}
