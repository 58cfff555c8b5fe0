/*
 * Maps provider-view types onto their add-in contract counterparts. Class-based views are passed
 * through a generic collection converter whose type constraint makes each element already
 * assignable to the contract type, so each element is returned itself rather than rebuilt. Enum
 * views are converted by casting their numeric value, either singly or across a sequence with
 * Select. All the sequence converters are deferred, so conversion runs only when the result is
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FileProperties;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion
{
    public static class TypeConversionToContractExtensions
    {
        //Generic Converters that perform some simple null checking before passing all elements through the 
        //contract conversion method
        public static IEnumerable<ContractType> ConvertMafCollectionToContract<MafType, ContractType>(this IEnumerable<MafType> results) where MafType : ContractType
            => results?.Select(m => m.ConvertMafToContract<MafType, ContractType>()) ?? Enumerable.Empty<ContractType>();

        //Generic converter from MafTypes to contracted types. Merely performs a cast. If we didnt do this in the extension
        //then we'd have to call it with an explicit cast type parameter
        private static ContractType ConvertMafToContract<MafType, ContractType>(this MafType m) where MafType : ContractType
            => m;

        /// <summary>
        /// Each of these four wrappers only fixes the type arguments of
        /// ConvertMafCollectionToContract; a null collection gives an empty sequence rather than an
        /// exception.
        /// </summary>
        public static IEnumerable<IProviderProperty> ConvertProviderPropertyCollectionToContract(this IEnumerable<ProviderProperty> c)
            => c.ConvertMafCollectionToContract<ProviderProperty, IProviderProperty>();

        public static IEnumerable<IFileReferenceIn> ConvertFileReferenceInCollectionToContract(this IEnumerable<References.FileReferenceIn> c)
            => c.ConvertMafCollectionToContract<FileOperationProviders.ProviderViews.References.FileReferenceIn, IFileReferenceIn>();

        public static IEnumerable<IFilePropertyIn> ConvertFilePropertyInCollectionToContract(this IEnumerable<FilePropertyIn> c)
            => c.ConvertMafCollectionToContract<FilePropertyIn, IFilePropertyIn>();

        public static IEnumerable<IFileProperty> ConvertFilePropertyCollectionToContract(this IEnumerable<FileProperty> c)
            => c.ConvertMafCollectionToContract<FileProperty, IFileProperty>();

        /// <summary>
        /// Unlike the class converters, the enum collection converters have no null check, so a
        /// null sequence makes Select throw ArgumentNullException as soon as the method is called.
        /// </summary>
        public static IEnumerable<JALVIREX.AddIns.Contracts.EnabledStatus> ConvertEnabledStatusCollectionToContract(this IEnumerable<EnabledStatus> e) =>
            e.Select(ConvertEnabledStatusToContract);

        /// <summary>
        /// The method group is handed to Select, so each element goes through the matching
        /// single-value cast below as the sequence is enumerated.
        /// </summary>
        public static IEnumerable<JALVIREX.AddIns.Contracts.ProcessesType> ConvertProcessesTypeCollectionToContract(this IEnumerable<ProcessesType> e) =>
            e.Select(ConvertProcessesTypeToContract);

        public static IEnumerable<JALVIREX.AddIns.Contracts.DataTypeEnum> ConvertDataTypeEnumCollectionToContract(this IEnumerable<FileProperties.DataTypeEnum> e) =>
            e.Select(ConvertDataTypeEnumToContract);


        //Specific converters from MAF Enum Types to Contract Types
        public static JALVIREX.AddIns.Contracts.ProcessesType ConvertProcessesTypeToContract(this ProcessesType e) => (JALVIREX.AddIns.Contracts.ProcessesType)e;
        /// <summary>
        /// These casts match by underlying number, not by name: a view value of 3 becomes whichever
        /// contract member holds 3, and a number with no contract member passes through as an
        /// undefined value without an exception. Each paired view and contract enum must therefore
        /// keep the same number for every member.
        /// </summary>
        public static JALVIREX.AddIns.Contracts.EnabledStatus ConvertEnabledStatusToContract(this EnabledStatus e) => (JALVIREX.AddIns.Contracts.EnabledStatus)e;
        public static JALVIREX.AddIns.Contracts.DataTypeEnum ConvertDataTypeEnumToContract(this FileProperties.DataTypeEnum e) => (JALVIREX.AddIns.Contracts.DataTypeEnum)e;
        public static JALVIREX.AddIns.Contracts.ReadWriteEnum ConvertReadWriteEnumToContract(this FileProperties.ReadWriteEnum e) => (JALVIREX.AddIns.Contracts.ReadWriteEnum)e;
        public static JALVIREX.AddIns.Contracts.ClassificationEnum ConvertClassificationEnumToContract(this FileProperties.ClassificationEnum e) => (JALVIREX.AddIns.Contracts.ClassificationEnum)e;
        public static JALVIREX.AddIns.Contracts.UpdateSupport ConvertUpdateSupportToContract(this UpdateSupport e) => (JALVIREX.AddIns.Contracts.UpdateSupport)e;
        public static JALVIREX.AddIns.Contracts.ProcessedStatus ConvertProcessedStatusToContract(this ProcessedStatus e) => (JALVIREX.AddIns.Contracts.ProcessedStatus)e;
        public static JALVIREX.AddIns.Contracts.PropertyDataType ConvertPropertyDataTypeToContract(this PropertyDataType e) => (JALVIREX.AddIns.Contracts.PropertyDataType)e;
        public static JALVIREX.AddIns.Contracts.FileState ConvertFileStateToContract(this FileState e) => (JALVIREX.AddIns.Contracts.FileState)e;
    }

}
