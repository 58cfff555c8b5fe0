/*
 * Builds the fixed set of provider property definitions the file reference service supports and
 * exposes them as an array. Each definition comes from the injected factory and pairs an input
 * property (name, Guid, data type, description, visibility, read-only flag, default value) with an
 * optional result property name, result data type and a flag for whether that result is global.
 * The definitions are built once in the constructor, in a fixed order, and nothing changes them
 * afterwards.
 */
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;
using System;
using System.Collections.Generic;

namespace JALVIREX.AddIns.FileServices.Inventor
{
    /// <summary>
    /// Provider properties supported by the file reference service.
    /// </summary>
    public sealed class FileReferencesProviderProperties
    {
        /// <summary>
        /// Filled only by the constructor. The Array property copies it, so the list itself never
        /// leaves the class.
        /// </summary>
        private readonly List<IProviderProperty> _providerProperties = new List<IProviderProperty>();

        public FileReferencesProviderProperties(IFileOperationProviderTypesFactory typesFactory)
        {
            // A null factory fails at construction, so no instance can exist with a partly built
            // list.
            if (typesFactory is null)
            {
                throw new ArgumentNullException(nameof(typesFactory));
            }

            // String input with an empty default. Its result name, InventorProjectFileUsed, is the
            // name under which the project file path actually used can be returned.
            IProviderProperty projFileProp = typesFactory.CreateProviderProperty(
                ProviderPropertyNames.InventorProjectFile,
                new Guid("{36E716D0-6FAA-4105-8E21-8C3184BC6A52}"),
                PropertyDataType.String,
                Resource.InvPropDesc_ProjectFile,
                isPublic: true,
                readOnly: false,
                defaultValue: string.Empty,
                ProviderPropertyNames.InventorProjectFileUsed, // Dependent property name as result of operation on instance
                PropertyDataType.String,
                resultIsGlobal: false);

            // Bool input that defaults to false and has an empty result name, so this definition
            // declares no separate result property.
            IProviderProperty projFileAsRef = typesFactory.CreateProviderProperty(
                ProviderPropertyNames.InventorProjectFileAsRef,
                new Guid("{41F571CC-B639-4130-A4E6-0316C30BA037}"), // Guid of property Inventor.Project.File.AsRef
                PropertyDataType.Bool,
                Resource.InvPropDesc_ProjectFileAsRef,
                isPublic: true,
                readOnly: false,
                defaultValue: bool.FalseString,
                resultPropertyName: string.Empty,
                resultDataType: PropertyDataType.String,
                resultIsGlobal: false);

            // Bool input that defaults to true. Its Bool result,
            // InventorProjectFileResolvedWithResult, is the name under which per-reference
            // "resolved" flags are written.
            IProviderProperty projFileResolvedAsReturn = typesFactory.CreateProviderProperty(
                ProviderPropertyNames.InventorProjectFileResolvedWithReturn,
                new Guid("{4C1372E8-DDCF-41E9-8ABB-0B8EA3DD9705}"), // Guid of property Inventor.Project.File.WithReturn
                PropertyDataType.Bool,
                Resource.InvPropDesc_ProjectFileResolvedWithReturn,
                isPublic: true,
                readOnly: false,
                defaultValue: bool.TrueString,
                resultPropertyName: ProviderPropertyNames.InventorProjectFileResolvedWithResult, // Return value for property of operation on instance
                resultDataType: PropertyDataType.Bool,
                resultIsGlobal: false);

            // This one and the drive id definition below are the only read-only definitions and
            // the only ones whose result is global (resultIsGlobal: true).
            IProviderProperty refIsCloudFile = typesFactory.CreateProviderProperty(
                ProviderPropertyNames.InventorReferenceIsCloudFileReturn,
                new Guid("{3B154931-AC46-4334-B868-B4766799EA3E}"), // Guid of property Inventor.Reference.IsCloudFile.WithReturn
                PropertyDataType.Bool,
                Resource.InvPropDesc_ReferenceIsCloudFileReturn,
                isPublic: true,
                readOnly: true,
                defaultValue: bool.TrueString,
                resultPropertyName: ProviderPropertyNames.InventorReferenceIsCloudFileResult, // Return value for property of operation on instance
                resultDataType: PropertyDataType.Bool,
                resultIsGlobal: true);

            // Same shape as the cloud-file definition, except that its result is a String rather
            // than a Bool.
            IProviderProperty referenceFileIdReturn = typesFactory.CreateProviderProperty(
                ProviderPropertyNames.InventorReferencePermanentDriveIdReturn,
                new Guid("{A5E29934-E916-40BB-9ABE-9808C5BCFA9A}"), // Guid of property Inventor.Reference.PermanentDriveId.WithReturn
                PropertyDataType.Bool,
                Resource.InvPropDesc_ReferencePermanentDriveIdReturn,
                isPublic: true,
                readOnly: true,
                defaultValue: bool.TrueString,
                resultPropertyName: ProviderPropertyNames.InventorReferencePermanentDriveIdResult, // Return value for property of operation on instance
                resultDataType: PropertyDataType.String,
                resultIsGlobal: true);

            // Supported provider's file property sets
            _providerProperties.Add(projFileProp);
            // The add order is the order of the elements in Array.
            _providerProperties.Add(projFileAsRef);
            _providerProperties.Add(projFileResolvedAsReturn);
            _providerProperties.Add(refIsCloudFile);
            _providerProperties.Add(referenceFileIdReturn);
        }

        /// <summary>
        /// ToArray returns a new array on each read, so a caller replacing elements cannot change
        /// the stored list. The property objects themselves are shared, not copied.
        /// </summary>
        public IProviderProperty[] Array => _providerProperties.ToArray();
    }
}
