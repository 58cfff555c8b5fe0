using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Melvitia.Common.Utilities.Security;

/// <summary>
/// Checks a file's embedded (Authenticode) signature: with WinVerifyTrust on Windows; elsewhere
/// by building the chain of the signing certificate.
/// </summary>
public sealed class WindowsTrustVerifier : ITrustVerifier
{
    public bool VerifyEmbeddedSignature(string fileName)
    {
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
        {
            return WinVerifyTrustFile(fileName);
        }

        try
        {
            using var certificate = new X509Certificate2(X509Certificate.CreateFromSignedFile(fileName));
            using var chain = new X509Chain();
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            return chain.Build(certificate);
        }
        catch (CryptographicException)
        {
            return false;
        }
    }

    private static bool WinVerifyTrustFile(string fileName)
    {
        var fileInfo = new WinTrustFileInfo(fileName);
        var data = new WinTrustData(fileInfo);
        try
        {
            var action = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE"); // WINTRUST_ACTION_GENERIC_VERIFY_V2
            return WinVerifyTrust(IntPtr.Zero, action, data) == 0;
        }
        finally
        {
            data.Dispose();
            fileInfo.Dispose();
        }
    }

    [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
    private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid action, WinTrustData data);

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private sealed class WinTrustFileInfo : IDisposable
    {
        private readonly int _size = Marshal.SizeOf(typeof(WinTrustFileInfo));
        private IntPtr _filePath;
        private readonly IntPtr _file = IntPtr.Zero;
        private readonly IntPtr _knownSubject = IntPtr.Zero;

        public WinTrustFileInfo(string filePath) => _filePath = Marshal.StringToCoTaskMemUni(filePath);

        public void Dispose()
        {
            Marshal.FreeCoTaskMem(_filePath);
            _filePath = IntPtr.Zero;
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    private sealed class WinTrustData : IDisposable
    {
        private readonly int _size = Marshal.SizeOf(typeof(WinTrustData));
        private readonly IntPtr _policyCallbackData = IntPtr.Zero;
        private readonly IntPtr _sipClientData = IntPtr.Zero;
        private readonly int _uiChoice = 2; // WTD_UI_NONE
        private readonly int _revocationChecks = 0; // WTD_REVOKE_NONE
        private readonly int _unionChoice = 1; // WTD_CHOICE_FILE
        private IntPtr _fileInfo;
        private readonly int _stateAction = 0;
        private readonly IntPtr _stateData = IntPtr.Zero;
        private readonly IntPtr _urlReference = IntPtr.Zero;
        private readonly int _provFlags = 0x1000; // WTD_SAFER_FLAG
        private readonly int _uiContext = 0;

        public WinTrustData(WinTrustFileInfo fileInfo)
        {
            _fileInfo = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(WinTrustFileInfo)));
            Marshal.StructureToPtr(fileInfo, _fileInfo, false);
        }

        public void Dispose()
        {
            Marshal.FreeCoTaskMem(_fileInfo);
            _fileInfo = IntPtr.Zero;
        }
    }
}
