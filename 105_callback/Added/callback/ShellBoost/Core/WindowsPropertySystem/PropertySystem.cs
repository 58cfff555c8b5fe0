using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    /// <summary>
    /// Calls into the Windows property system (propsys.dll, shell32.dll).
    /// </summary>
    public static class PropertySystem
    {
        [DllImport("propsys.dll")]
        private static extern int PSGetPropertyDescription(ref PropertyKey propkey, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out PropertyDescription.IPropertyDescription ppv);

        [DllImport("propsys.dll", CharSet = CharSet.Unicode)]
        private static extern int PSGetPropertyDescriptionByName(string pszCanonicalName, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out PropertyDescription.IPropertyDescription ppv);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern int SHGetPropertyStoreFromParsingName(string pszPath, IntPtr pbc, GETPROPERTYSTOREFLAGS flags, [MarshalAs(UnmanagedType.LPStruct)] Guid riid, out IPropertyStore ppv);

        public static PropertyDescription GetPropertyDescription(PropertyKey key, bool throwOnError = true)
        {
            return GetDescription(throwOnError, () =>
            {
                var hr = PSGetPropertyDescription(ref key, typeof(PropertyDescription.IPropertyDescription).GUID, out var native);
                return new Tuple<int, PropertyDescription.IPropertyDescription>(hr, native);
            });
        }

        public static PropertyDescription GetPropertyDescription(string canonicalName, bool throwOnError = true)
        {
            if (canonicalName == null)
                throw new ArgumentNullException(nameof(canonicalName));

            return GetDescription(throwOnError, () =>
            {
                var hr = PSGetPropertyDescriptionByName(canonicalName, typeof(PropertyDescription.IPropertyDescription).GUID, out var native);
                return new Tuple<int, PropertyDescription.IPropertyDescription>(hr, native);
            });
        }

        private static PropertyDescription GetDescription(bool throwOnError, Func<Tuple<int, PropertyDescription.IPropertyDescription>> get)
        {
            try
            {
                var result = get();
                if (result.Item1 < 0)
                {
                    if (throwOnError)
                        Marshal.ThrowExceptionForHR(result.Item1);

                    return null;
                }

                return new PropertyDescription(result.Item2);
            }
            catch (Exception e) when (!throwOnError && (e is DllNotFoundException || e is EntryPointNotFoundException || e is COMException))
            {
                return null;
            }
        }

        /// <summary>
        /// Reads a "prop:" list as <see cref="PropertyDescriptionList.ToString"/> writes it: items
        /// separated by ';', each a canonical name preceded by its view flag characters.
        /// </summary>
        internal static List<Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS>> GetPropertyDescriptionList(string propList, bool throwOnError)
        {
            var list = new List<Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS>>();
            if (string.IsNullOrWhiteSpace(propList))
                return list;

            var text = propList.Trim();
            if (text.StartsWith(PropertyDescriptionList.Prefix, StringComparison.OrdinalIgnoreCase))
            {
                text = text.Substring(PropertyDescriptionList.Prefix.Length);
            }

            foreach (var token in text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var flags = PROPDESC_VIEW_FLAGS.PDVF_DEFAULT;
                var i = 0;
                for (; i < token.Length; i++)
                {
                    var f = GetFlag(token[i]);
                    if (f == null)
                        break;

                    flags |= f.Value;
                }

                var name = token.Substring(i).Trim();
                if (name.Length == 0)
                    continue;

                var description = GetPropertyDescription(name, throwOnError);
                if (description != null)
                {
                    list.Add(new Tuple<PropertyDescription, PROPDESC_VIEW_FLAGS>(description, flags));
                }
            }
            return list;
        }

        private static PROPDESC_VIEW_FLAGS? GetFlag(char c)
        {
            switch (c)
            {
                case '0': return PROPDESC_VIEW_FLAGS.PDVF_SHOWINSECONDARYLIST | PROPDESC_VIEW_FLAGS.PDVF_SHOWINPRIMARYLIST | PROPDESC_VIEW_FLAGS.PDVF_SHOWBYDEFAULT;
                case '1': return PROPDESC_VIEW_FLAGS.PDVF_SHOWINSECONDARYLIST | PROPDESC_VIEW_FLAGS.PDVF_SHOWINPRIMARYLIST;
                case '2': return PROPDESC_VIEW_FLAGS.PDVF_SHOWINSECONDARYLIST;
                case '#': return PROPDESC_VIEW_FLAGS.PDVF_FILLAREA;
                case '^': return PROPDESC_VIEW_FLAGS.PDVF_BEGINNEWGROUP;
                case '/': return PROPDESC_VIEW_FLAGS.PDVF_RIGHTALIGN;
                case '|': return PROPDESC_VIEW_FLAGS.PDVF_CENTERALIGN;
                case '~': return PROPDESC_VIEW_FLAGS.PDVF_HIDELABEL;
                case '*': return PROPDESC_VIEW_FLAGS.PDVF_SHOWONLYIFPRESENT;
                case '?': return PROPDESC_VIEW_FLAGS.PDVF_HIDDEN;
                case '-': return PROPDESC_VIEW_FLAGS.PDVF_SORTDESCENDING;
                default: return null;
            }
        }

        /// <summary>The value of a property of a path, or false when the shell gives none.</summary>
        public static bool TryGetPathProperty(string path, PropertyKey key, out object value)
        {
            var found = TryGetPathProperty(path, false, key, out PropVariant pv);
            value = pv?.Value;
            return found;
        }

        public static bool TryGetPathProperty(string path, bool throwOnError, PropertyKey key, out PropVariant value)
        {
            if (path == null)
                throw new ArgumentNullException(nameof(path));

            value = null;
            try
            {
                var hr = SHGetPropertyStoreFromParsingName(path, IntPtr.Zero, GETPROPERTYSTOREFLAGS.GPS_DEFAULT, typeof(IPropertyStore).GUID, out var store);
                if (hr < 0)
                {
                    if (throwOnError)
                        Marshal.ThrowExceptionForHR(hr);

                    return false;
                }

                try
                {
                    var pv = new PropVariant();
                    store.GetValue(ref key, pv);
                    value = pv;
                    return true;
                }
                finally
                {
                    Marshal.ReleaseComObject(store);
                }
            }
            catch (Exception e) when (!throwOnError && (e is DllNotFoundException || e is EntryPointNotFoundException || e is COMException))
            {
                return false;
            }
        }

        [ComImport, Guid("886d8eeb-8cf2-4446-8d02-cdba1dbdcf99"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        internal interface IPropertyStore
        {
            int GetCount();
            PropertyKey GetAt(int iProp);
            [PreserveSig] int GetValue(ref PropertyKey key, [In, Out] PropVariant pv);
            [PreserveSig] int SetValue(ref PropertyKey key, [In] PropVariant propvar);
            void Commit();
        }
    }
}
