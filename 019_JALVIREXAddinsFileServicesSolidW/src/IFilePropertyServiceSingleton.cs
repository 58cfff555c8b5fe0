/*
 * Contract for obtaining an IFilePropertyService through GetInstance.
 */
using JALVIREX.Addins.FileServices.SolidWorks;

namespace JALVIREX.Addins.FileServices.SolidWorks
{
    public interface IFilePropertyServiceSingleton
    {
        IFilePropertyService GetInstance();
    }

}
