// Stand-in (continued): creating a COM object by its class id. There is no COM registry here: the
// classes that can be created are the public classes of the loaded assemblies that carry the class
// id as their Guid attribute (the stand-in coclasses, such as Shell32.CFileOperation).
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Vanara.PInvoke
{
    [Flags]
    public enum CLSCTX : uint
    {
        CLSCTX_INPROC_SERVER = 0x1,
        CLSCTX_INPROC_HANDLER = 0x2,
        CLSCTX_LOCAL_SERVER = 0x4,
        CLSCTX_REMOTE_SERVER = 0x10,
    }

    public static partial class Ole32
    {
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        public static HRESULT CoCreateInstance(Guid rclsid, object? pUnkOuter, CLSCTX dwClsContext, Guid riid, out object? ppv)
        {
            ppv = null;
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a =>
                {
                    try
                    {
                        return a.GetExportedTypes();
                    }
                    catch (NotSupportedException)
                    {
                        return Type.EmptyTypes;
                    }
                })
                .FirstOrDefault(t => t.IsClass && !t.IsAbstract && t.GetCustomAttributes(typeof(GuidAttribute), false).Length > 0 && t.GUID == rclsid);
            if (type == null)
            {
                return new HRESULT(REGDB_E_CLASSNOTREG);
            }

            var instance = Activator.CreateInstance(type);
            if (!type.GetInterfaces().Any(i => i.GUID == riid))
            {
                return HRESULT.E_NOINTERFACE;
            }

            ppv = instance;
            return HRESULT.S_OK;
        }
    }
}
