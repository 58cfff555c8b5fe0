/*
 * Wraps an array of items under a single Data property.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync.Models
{
    internal interface IResponseDataArrayContainer<out T>
    {
        T[] Data { get; }
    }
}
