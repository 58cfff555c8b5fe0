/*
 * Declares an accessor that hands out the file reference service.
 */
namespace JALVIREX.AddIns.FileServices.Inventor
{
    public interface IFileReferenceServiceSingleton
    {
        IFileReferenceService GetInstance();
    }
}
