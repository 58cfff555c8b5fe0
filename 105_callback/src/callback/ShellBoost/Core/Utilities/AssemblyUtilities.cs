using System;
using System.IO;
using System.Reflection;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// Contains utility methods to process information of <see cref="Assembly">assemblies</see>.
    /// </summary>
    public static class AssemblyUtilities
    {
        /// <summary>
        /// Gets the product of the <see cref="Assembly" /> of the current application.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the product of the current application.</returns>
        public static string GetProduct() => GetProduct(Assembly.GetEntryAssembly());

        /// <summary>
        /// Gets the copany owning the <see cref="Assembly" /> of the current application.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the comapny owning the current application.</returns>
        public static string GetCompany() => GetCompany(Assembly.GetEntryAssembly());

        /// <summary>
        /// Gets the description of the <see cref="Assembly" /> of the current application.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the description of the current application.</returns>
        public static string GetDescription() => GetDescription(Assembly.GetEntryAssembly());

        /// <summary>
        /// Gets the copyright of the <see cref="Assembly" /> of the current application.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the copyright of the current application.</returns>
        public static string GetCopyright() => GetCopyright(Assembly.GetEntryAssembly());

        /// <summary>
        /// Gets the configuration of the <see cref="Assembly" /> of the current application.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the configuration of the current application.</returns>
        public static string GetConfiguration() => GetConfiguration(Assembly.GetEntryAssembly());

        /// <summary>
        /// Gets the title of the <see cref="Assembly" /> of the current application.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the title of the current application.</returns>
        public static string GetTitle() => GetTitle(Assembly.GetEntryAssembly());

        /// <summary>
        /// Gets the informational version of the <see cref="Assembly" /> of the current application.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the informational version of the current application.</returns>
        public static string GetInformationalVersion() => GetInformationalVersion(Assembly.GetEntryAssembly());

        /// <summary>
        /// Gets the file version of the <see cref="Assembly" /> of the current application.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the file version of the current application.</returns>
        public static string GetFileVersion() => GetFileVersion(Assembly.GetEntryAssembly());

        /// <summary>
        /// Gets the timestamp of the linker by reading the corresponding field in the header of the module.
        /// </summary>
        /// <returns>A <see cref="DateTime" /> value representing the timestamp of the linker or null if the information could not be extracted or converted.</returns>
        public static DateTime? GetLinkerTimestamp() => GetLinkerTimestamp(Assembly.GetEntryAssembly());

        #region Assembly extensions

        /// <summary>
        /// Gets the <see cref="AssemblyCompanyAttribute" /> of the specified <see cref="Assembly" />.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the company property of the specified assembly.</returns>
        public static string GetCompany(this Assembly assembly)
        {
            // Assembly.GetEntryAssembly returns null when the process was started from unmanaged
            // code, as when the shell hosts this server. A null assembly therefore falls back to
            // the assembly that holds this class.
            assembly = assembly ?? Assembly.GetExecutingAssembly();

            // Only the first attribute is read, and inherited attributes are ignored. A missing
            // attribute gives null, never an empty string.
            object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            else
                return null;
        }

        /// <summary>
        /// Gets the <see cref="AssemblyDescriptionAttribute" /> of the specified <see cref="Assembly" />.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the description of the specified assembly.</returns>
        public static string GetDescription(this Assembly assembly)
        {
            assembly = assembly ?? Assembly.GetExecutingAssembly();

            // As in GetCompany, a missing attribute gives null.
            object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            else
                return null;
        }

        /// <summary>
        /// Gets the <see cref="AssemblyProductAttribute" /> of the specified <see cref="Assembly" />.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the product of the specified assembly.</returns>
        public static string GetProduct(this Assembly assembly)
        {
            assembly = assembly ?? Assembly.GetExecutingAssembly();

            object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return ((AssemblyProductAttribute)attributes[0]).Product;
            else
                return null;
        }

        /// <summary>
        /// Gets the <see cref="AssemblyConfigurationAttribute" /> of the specified <see cref="Assembly" />.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the configuration of the specified assembly.</returns>
        public static string GetConfiguration(this Assembly assembly)
        {
            assembly = assembly ?? Assembly.GetExecutingAssembly();

            object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyConfigurationAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return ((AssemblyConfigurationAttribute)attributes[0]).Configuration;
            else
                return null;
        }

        /// <summary>
        /// Gets the <see cref="AssemblyTitleAttribute" /> of the specified <see cref="Assembly" />.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the title of the specified assembly.</returns>
        public static string GetTitle(this Assembly assembly)
        {
            assembly = assembly ?? Assembly.GetExecutingAssembly();

            object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return ((AssemblyTitleAttribute)attributes[0]).Title;
            else
                return null;
        }

        /// <summary>
        /// Gets the <see cref="AssemblyInformationalVersionAttribute" /> of the specified <see cref="Assembly" />.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the informational version of the specified assembly.</returns>
        public static string GetInformationalVersion(this Assembly assembly)
        {
            assembly = assembly ?? Assembly.GetExecutingAssembly();

            object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return ((AssemblyInformationalVersionAttribute)attributes[0]).InformationalVersion;
            else
                return null;
        }

        /// <summary>
        /// Gets the <see cref="AssemblyFileVersionAttribute" /> of the specified <see cref="Assembly" />.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the file version of the specified assembly.</returns>
        public static string GetFileVersion(this Assembly assembly)
        {
            assembly = assembly ?? Assembly.GetExecutingAssembly();

            object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return ((AssemblyFileVersionAttribute)attributes[0]).Version;
            else
                return null;
        }

        /// <summary>
        /// Gets the <see cref="AssemblyVersionAttribute" /> of the specified <see cref="Assembly" />.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the version of the specified assembly.</returns>
        public static string GetVersion(this Assembly assembly)
        {
            assembly = assembly ?? Assembly.GetExecutingAssembly();

            // The compiler keeps AssemblyVersionAttribute only in the assembly name, so the
            // version is read from there.
            Version assemblyVersion = assembly.GetName().Version;
            Attribute attribute = assemblyVersion != null ? new AssemblyVersionAttribute(assemblyVersion.ToString()) : null;
            if (attribute != null)
            {
                AssemblyVersionAttribute versionAttribute = null;
                versionAttribute = (AssemblyVersionAttribute)attribute;
                return versionAttribute.Version;
            }
            else
                return null;
        }

        /// <summary>
        /// Gets the <see cref="AssemblyCopyrightAttribute" /> of the specified <see cref="Assembly" />.
        /// </summary>
        /// <returns>A <see cref="string" /> value representing the copyright of the specified assembly.</returns>
        public static string GetCopyright(this Assembly assembly)
        {
            assembly = assembly ?? Assembly.GetExecutingAssembly();
            try
            {
                object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes != null && attributes.Length > 0)
                    return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
                else
                    return null;
            }
            catch (Exception ex)
            {
                return "!" + ex.Message + "!";
            }
        }

        /// <summary>
        /// Gets the timestamp of the linker by reading the corresponding field in the header of the module.
        /// </summary>
        /// <returns>A <see cref="DateTime" /> value representing the timestamp of the linker or null if the information could not be extracted or converted.</returns>
        public static DateTime? GetLinkerTimestamp(this Assembly assembly)
        {
            // Any failure, including Location throwing for a dynamic assembly or an empty
            // Location, gives null.
            assembly = assembly ?? Assembly.GetExecutingAssembly();
            try
            {
                return GetLinkerTimestamp(assembly.Location);
            }
            catch
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Gets the timestamp of the linker by reading the corresponding field in the header of the module.
        /// </summary>
        /// <returns>A <see cref="DateTime" /> value representing the timestamp of the linker or null if the information could not be extracted or converted.</returns>
        public static DateTime? GetLinkerTimestamp(string filePath)
        {
            // A null path is the only case that throws, because the check sits outside the try.
            // Every other failure gives null.
            if (filePath == null)
                throw new ArgumentNullException(nameof(filePath));

            try
            {
                // 2048 bytes must hold both the DOS header and the PE header it points to. A
                // header that lies past the buffer makes BitConverter throw, and that gives null.
                byte[] buffer = new byte[2048];
                // FileShare.ReadWrite lets the file open even while another process holds it open
                // for writing.
                using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    // A single Read may return fewer bytes, for example on a short file. Bytes it
                    // does not fill stay zero.
                    stream.Read(buffer, 0, buffer.Length);
                }
                // Offset 60 of the DOS header is e_lfanew, the position of the PE signature.
                int offset = BitConverter.ToInt32(buffer, 60);
                // The offset adds 4 signature bytes, 2 Machine bytes and 2 NumberOfSections bytes
                // to reach TimeDateStamp. Despite its name, the variable holds seconds since the
                // Unix epoch in UTC.
                int timestampOffset = BitConverter.ToInt32(buffer, offset + 8);
                DateTime dateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                // A stored value of 3600 gives one hour after the epoch, still in UTC.
                dateTime = dateTime.AddSeconds(timestampOffset);
                // The conversion uses this machine's time zone, so the same file gives different
                // results on machines in different zones.
                dateTime = dateTime.ToLocalTime();
                return dateTime;
            }
            catch
            {
                return null;
            }
        }
    }
}
