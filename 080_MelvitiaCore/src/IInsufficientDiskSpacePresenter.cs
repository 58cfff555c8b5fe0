/*
 * Single hook called to present an insufficient disk space condition; it takes no arguments.
 */
namespace Melvitia.Core
{
    public interface IInsufficientDiskSpacePresenter
    {
        void PresentInsufficientDiskSpace();
    }
}
