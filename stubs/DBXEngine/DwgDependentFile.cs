// Stand-in for the engine's native DwgDependentFile: an unmanaged record the wrapper holds by pointer.
namespace DBXEngine
{
    public struct DwgDependentFile
    {
        public int Handle;
    }
}
