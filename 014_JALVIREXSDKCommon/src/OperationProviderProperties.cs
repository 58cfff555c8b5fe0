/*
 * Builds the five operation-level provider properties through the supplied factory and exposes
 * them as one enumeration. The constructor creates each descriptor with a name, a fixed GUID
 * identity, a data type, a localized description, a default value and optional result details. It
 * then adds them to a private list in a fixed order. The ProviderProperties getter hands back that
 * same list, so the constructor is the only place the set is filled.
 */
using JALVIREX.AddIns.Contracts;
using System;
using System.Collections.Generic;

namespace JALVIREX.SDK.Common
{
    /// <summary>
    /// Specific properties for providers that implement the IOperationProvider interface
    /// </summary>
    public sealed class OperationProviderProperties : IOperationProviderProperties
    {
        /// <summary>
        /// Filled only by the constructor; the order of the Add calls below is the order callers
        /// enumerate.
        /// </summary>
        private readonly List<IProviderProperty> _providerProperties = new();

        /// <summary>
        /// A null factory throws ArgumentNullException before any property is created, so a
        /// half-built instance is never returned.
        /// </summary>
        public OperationProviderProperties(IAddInFactory addInFactory)
        {
            if (addInFactory == null)
            {
                throw new ArgumentNullException(nameof(addInFactory));
            }

            // This is the only one of the five that names a result property. It pairs a bool
            // input, defaulting to the "False" string, with a non-global bool result named
            // Operation.FileEdited.Result.
            IProviderProperty operationFileEditedCheck =
                addInFactory.CreateProviderProperty(
                    name: "Operation.FileEdited.Check",
                    id: new Guid("{C8B6840D-B657-4A26-8C53-76FDEDA3ABAB}"),
                    dataType: PropertyDataType.Bool,
                    description: Resource.OperationPropDesc_OperationFileEditedCheck,
                    isPublic: true,
                    readOnly: false,
                    defaultValue: bool.FalseString,
                    resultPropertyName: "Operation.FileEdited.Result",
                    resultDataType: PropertyDataType.Bool,
                    resultIsGlobal: false);

            // A null result name means this property reports no result; resultDataType is still
            // passed because the factory call takes it regardless.
            IProviderProperty operationExitProviderProcess = addInFactory.CreateProviderProperty(
                    name: "Operation.ExitProviderProcess",
                    id: new Guid("{62FA7547-830B-4F39-905D-0C9E0DCB198A}"),
                    dataType: PropertyDataType.Bool,
                    description: Resource.OperationPropDesc_OperationExitProviderProcess,
                    isPublic: true,
                    readOnly: false,
                    defaultValue: bool.FalseString,
                    resultPropertyName: null,
                    resultDataType: PropertyDataType.Bool,
                    resultIsGlobal: false);

            // Both prepare-files properties default to the "True" string, so file preparation for
            // read and write stays on unless a caller overrides it.
            IProviderProperty operationPrepareFilesForRead =
                addInFactory.CreateProviderProperty(
                    name: "Operation.PrepareFilesForRead",
                    id: new Guid("{5B173FF4-CD2D-403E-8D27-3F64AF39CFBD}"),
                    dataType: PropertyDataType.Bool,
                    description: Resource.OperationPropDesc_OperationPrepareFilesForRead,
                    isPublic: true,
                    readOnly: false,
                    defaultValue: bool.TrueString,
                    resultPropertyName: null,
                    resultDataType: PropertyDataType.Bool,
                    resultIsGlobal: false);

            IProviderProperty operationPrepareFilesForWrite =
                addInFactory.CreateProviderProperty(
                    name: "Operation.PrepareFilesForWrite",
                    id: new Guid("{DCB98FF0-AF5E-4B8B-B06E-F505D2C5CC4B}"),
                    dataType: PropertyDataType.Bool,
                    description: Resource.OperationPropDesc_OperationPrepareFilesForWrite,
                    isPublic: true,
                    readOnly: false,
                    defaultValue: bool.TrueString,
                    resultPropertyName: null,
                    resultDataType: PropertyDataType.Bool,
                    resultIsGlobal: false);

            // This is the only string-typed property here, and its default is an empty string
            // rather than a parsable bool.
            IProviderProperty operationUpdateReferencesRoot = addInFactory.CreateProviderProperty(
                name: "Operation.UpdateReferencesRoot",
                id: new Guid("{8C205306-BD8A-4F64-BE9F-E7ACFB0D3E15}"),
                dataType: PropertyDataType.String,
                description: Resource.OperationPropDesc_OperationUpdateReferencesRoot,
                isPublic: true,
                readOnly: false,
                defaultValue: string.Empty,
                resultPropertyName: null,
                resultDataType: PropertyDataType.String,
                resultIsGlobal: false);

            // The list order here fixes what consumers see: check, exit, read, write, references
            // root.
            _providerProperties.Add(operationFileEditedCheck);
            _providerProperties.Add(operationExitProviderProcess);
            _providerProperties.Add(operationPrepareFilesForRead);
            _providerProperties.Add(operationPrepareFilesForWrite);
            _providerProperties.Add(operationUpdateReferencesRoot);
        }

        #region IOperationProviderProperties Members

        /// <summary>
        /// Returns the private list itself typed as IEnumerable, with no copy made, so every caller
        /// sees the same constructed entries.
        /// </summary>
        public IEnumerable<IProviderProperty> ProviderProperties => _providerProperties;

        #endregion IOperationProviderProperties Members
    }
}
