/*
 * Produces IGetReferencesHelper instances through a factory method that takes no arguments.
 */
namespace JALVIREX.Core.FileReferences
{
    internal interface IGetReferencesHelperFactory
    {
        IGetReferencesHelper CreateGetReferencesHelper();
    }
}
