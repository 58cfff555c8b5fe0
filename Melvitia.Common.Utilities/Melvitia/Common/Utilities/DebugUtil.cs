namespace Melvitia.Common.Utilities;

/// <summary>Whether this is a debug build, for switches that only debug builds may use.</summary>
public static class DebugUtil
{
#if DEBUG
    public static bool IsDebug => true;
#else
    public static bool IsDebug => false;
#endif
}
