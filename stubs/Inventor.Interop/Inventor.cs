// Stand-in for the Inventor COM interop (Autodesk.Inventor.Interop), which can't be had: only the
// types the tray's application monitor names. There is no Inventor to connect to, so nothing
// implements these interfaces here.
namespace Inventor
{
    public interface Application
    {
    }

    public interface _Document
    {
    }

    public interface NameValueMap
    {
    }

    public enum EventTimingEnum
    {
        kBefore,
        kAfter,
        kAbort,
    }

    public enum HandlingCodeEnum
    {
        kEventNotHandled,
        kEventHandled,
        kEventCanceled,
    }
}
