/*
 * Supplies the log path as a string through a single method.
 */
namespace Melvitia.Core
{
    public interface ILogPathProvider
    {
        string GetLogPath();
    }
}
