using System;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    /// <summary>
    /// A property of the Windows property system, as the system's schema describes it.
    /// </summary>
    public sealed class PropertyDescription
    {
        private readonly IPropertyDescription _native;

        internal PropertyDescription(IPropertyDescription native)
        {
            _native = native ?? throw new ArgumentNullException(nameof(native));

            native.GetPropertyKey(out var key);
            PropertyKey = key;
            native.GetCanonicalName(out var name);
            CanonicalName = Marshal.PtrToStringUni(name);
            Marshal.FreeCoTaskMem(name);
            if (native.GetDisplayName(out var displayName) == 0 && displayName != IntPtr.Zero)
            {
                DisplayName = Marshal.PtrToStringUni(displayName);
                Marshal.FreeCoTaskMem(displayName);
            }

            native.GetViewFlags(out var viewFlags);
            ViewFlags = viewFlags;
            native.GetColumnState(out var state);
            ColumnState = state;
            native.GetDefaultColumnWidth(out var width);
            DefaultColumnWidth = width;
        }

        public PropertyKey PropertyKey { get; }
        public string CanonicalName { get; }
        public string DisplayName { get; }
        public PROPDESC_VIEW_FLAGS ViewFlags { get; }
        public SHCOLSTATE ColumnState { get; }
        public int DefaultColumnWidth { get; }

        public override string ToString() => CanonicalName;

        /// <summary>The value as the shell shows it for this property.</summary>
        public string FormatForDisplay(object value, PROPDESC_FORMAT_FLAGS flags)
        {
            using (var pv = new PropVariant(value))
            {
                if (_native.FormatForDisplay(pv, flags, out var text) < 0 || text == IntPtr.Zero)
                    return string.Format("{0}", value);

                try
                {
                    return Marshal.PtrToStringUni(text);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(text);
                }
            }
        }

        /// <summary>The value coerced to this property's canonical form; false when it cannot be.</summary>
        public bool TryCoerceToCanonicalValue(object value, out object canonicalValue)
        {
            using (var pv = new PropVariant(value))
            {
                if (_native.CoerceToCanonicalValue(pv) < 0)
                {
                    canonicalValue = null;
                    return false;
                }

                canonicalValue = pv.Value;
                return true;
            }
        }

        [ComImport, Guid("6f79d558-3e96-4549-a1d1-7d75d2288814"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IPropertyDescription
        {
            [PreserveSig] int GetPropertyKey(out PropertyKey pkey);
            [PreserveSig] int GetCanonicalName(out IntPtr ppszName);
            [PreserveSig] int GetPropertyType(out PropertyType pvartype);
            [PreserveSig] int GetDisplayName(out IntPtr ppszName);
            [PreserveSig] int GetEditInvitation(out IntPtr ppszInvite);
            [PreserveSig] int GetTypeFlags(int mask, out int ppdtFlags);
            [PreserveSig] int GetViewFlags(out PROPDESC_VIEW_FLAGS ppdvFlags);
            [PreserveSig] int GetDefaultColumnWidth(out int pcxChars);
            [PreserveSig] int GetDisplayType(out int pdisplaytype);
            [PreserveSig] int GetColumnState(out SHCOLSTATE pcsFlags);
            [PreserveSig] int GetGroupingRange(IntPtr propvar1, IntPtr propvar2);
            [PreserveSig] int GetRelativeDescriptionType(out int prdt);
            [PreserveSig] int GetRelativeDescription(IntPtr propvar1, IntPtr propvar2, out IntPtr ppszDesc1, out IntPtr ppszDesc2);
            [PreserveSig] int GetSortDescription(out int psd);
            [PreserveSig] int GetSortDescriptionLabel(bool fDescending, out IntPtr ppszDescription);
            [PreserveSig] int GetAggregationType(out int paggtype);
            [PreserveSig] int GetConditionType(out int pcontype, out int popDefault);
            [PreserveSig] int GetEnumTypeList([MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IntPtr ppv);
            [PreserveSig] int CoerceToCanonicalValue([In, Out] PropVariant ppropvar);
            [PreserveSig] int FormatForDisplay([In] PropVariant propvar, PROPDESC_FORMAT_FLAGS pdfFlags, out IntPtr ppszDisplay);
        }
    }
}
