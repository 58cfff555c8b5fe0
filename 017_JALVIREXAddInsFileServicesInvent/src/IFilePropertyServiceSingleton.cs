/*
 * Declares an accessor that hands out the file property service.
 */
namespace JALVIREX.AddIns.FileServices.Inventor
{
    public interface IFilePropertyServiceSingleton
    {
        IFilePropertyService GetInstance();
    }
}
