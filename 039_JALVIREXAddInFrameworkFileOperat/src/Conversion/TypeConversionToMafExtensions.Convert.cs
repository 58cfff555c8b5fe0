using System;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.Conversion
{
    public static partial class TypeConversionToMafExtensions
    {
        /// <summary>
        /// A contract object that already is the view type is passed on as it is; any other is built anew by createFunc.
        /// </summary>
        private static MafType ConvertContractToMaf<ContractType, MafType>(ContractType contract, Func<MafType> createFunc)
            => contract is MafType maf ? maf : createFunc();
    }
}
