/*
 * Converts values in both directions between the application's own types and the versioned V1500
 * host-view types that cross the add-in boundary, with ToHostViews going outward and FromHostViews
 * coming back. Several converters build on one another: the host-information converter calls the
 * environment mapping, and the execution-context converter calls the key/value and
 * application-info converters. The mappings differ in how they treat null input and unknown enum
 * values, as noted on each method.
 */
using Autodesk.Common.Logging;
using Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.AddIns.Host.Maf
{
    internal static class HostViewExtensionMethods
    {
        /// <summary>
        /// Maps Custom to Manual, None to None and System to Windows, and throws for any other
        /// type.
        /// </summary>
        internal static ProxySettings ToHostViews(this ProxyConfiguration proxy)
        {
            // A null configuration becomes a Windows proxy with an empty host and port 0.
            if (proxy is null)
            {
                return new ProxySettings(Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ProxyType.Windows, string.Empty, 0);
            }

            Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ProxyType? proxyType = null;
            switch (proxy.ProxyType)
            {
                case global::Melvitia.Common.Utilities.Net.ProxyType.Custom:
                    {
                        proxyType = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ProxyType.Manual;
                        break;
                    }

                case global::Melvitia.Common.Utilities.Net.ProxyType.None:
                    {
                        proxyType = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ProxyType.None;
                        break;
                    }

                case global::Melvitia.Common.Utilities.Net.ProxyType.System:
                    {
                        proxyType = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ProxyType.Windows;
                        break;
                    }

                default:
                    {
                        throw new ArgumentOutOfRangeException(nameof(proxy));
                    }
            }

            // Value is always set here, because each case that does not throw assigns it.
            return new ProxySettings(proxyType.Value, proxy.Host, proxy.Port);
        }

        /// <summary>
        /// Test maps to Development, not to a value of the same name; any unlisted value throws
        /// InvalidEnumArgumentException.
        /// </summary>
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.SingleSignOnEnvironment ToHostViews(this Melvitia.Common.Contracts.Currency.SingleSignOnEnvironment environment)
        {
            switch (environment)
            {
                case Melvitia.Common.Contracts.Currency.SingleSignOnEnvironment.Production:
                    return Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.SingleSignOnEnvironment.Production;
                case Melvitia.Common.Contracts.Currency.SingleSignOnEnvironment.Staging:
                    return Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.SingleSignOnEnvironment.Staging;
                case Melvitia.Common.Contracts.Currency.SingleSignOnEnvironment.Test:
                    return Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.SingleSignOnEnvironment.Development;
                default:
                    throw new System.ComponentModel.InvalidEnumArgumentException(nameof(environment));
            }
        }

        /// <summary>
        /// Only Offline maps to Offline, and every other input value yields Online.
        /// </summary>
        internal static Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ConnectivityState ToHostViews(this Melvitia.Common.Utilities.Net.ConnectivityState connectivityState)
        {
            var result = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ConnectivityState.Online;
            if (connectivityState == Melvitia.Common.Utilities.Net.ConnectivityState.Offline)
            {
                result = Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ConnectivityState.Offline;
            }
            return result;
        }

        /// <summary>
        /// A null version number is passed on as null. An environment value the environment mapping
        /// does not list makes it throw.
        /// </summary>
        internal static HostInformation ToHostViews(this IHostInformation hostInformation)
        {
            return new HostInformation(
                hostInformation.VersionNumber?.ToString(),
                hostInformation.Ring,
                hostInformation.Bitness,
                hostInformation.SingleSignOnEnvironment.ToHostViews());
        }

        internal static KeyValuePair ToHostViews(this KeyValuePair<string, string> kvp)
        {
            return new KeyValuePair(kvp.Key, kvp.Value);
        }

        /// <summary>
        /// A null sequence gives an empty array rather than null, and ToArray converts every pair
        /// at once.
        /// </summary>
        internal static KeyValuePair[] ToHostViews(this IEnumerable<KeyValuePair<string, string>> kvps)
        {
            if (kvps is null)
            {
                return new KeyValuePair[] { };
            }

            return kvps.Select(kvp => kvp.ToHostViews()).ToArray();
        }

        internal static ExternalApplicationInfo ToHostViews(this IApplicationInfo info)
        {
            Autodesk.Extensions.Check.IsNotNull(info, nameof(info));

            return new ExternalApplicationInfo(
                info.ProcessId,
                info.Name,
                info.AlternateProcessName,
                info.VersionNumber?.ToString(),
                info.Bitness);
        }

        /// <summary>
        /// Check.IsNotNull guards the context first.
        /// </summary>
        internal static global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext ToHostViews(this IExecutionContext executionContext)
        {
            Autodesk.Extensions.Check.IsNotNull(executionContext, nameof(executionContext));

            // Null AdditionalInstructions skip the converter through ?. and pass null, not an
            // empty array. The third argument is always Guid.Empty, and ExternalApplicationInfo
            // goes through the application-info converter, which applies its own Check.IsNotNull.
            return new global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.ExecutionContext(
                executionContext.ParentWindowHandle,
                executionContext.AdditionalInstructions?.ToHostViews(),
                Guid.Empty,
                executionContext.ExternalApplicationInfo.ToHostViews(),
                executionContext.CommandId,
                executionContext.WorkflowId);
        }

        /// <summary>
        /// Has the same body as ToHostViews for a single pair.
        /// </summary>
        internal static KeyValuePair ToHostViewsNullableKeyValue(this KeyValuePair<string, string> kvp)
        {
            return new KeyValuePair(kvp.Key, kvp.Value);
        }

        /// <summary>
        /// Like ToHostViews for a sequence, a null sequence gives an empty array.
        /// </summary>
        internal static KeyValuePair[] ToHostViewsNullableKeyValue(this IEnumerable<KeyValuePair<string, string>> kvps)
        {
            if (kvps is null)
            {
                return new KeyValuePair[] { };
            }

            return kvps.Select(kvp => kvp.ToHostViewsNullableKeyValue()).ToArray();
        }

        /// <summary>
        /// Maps the six listed data types by name and throws ArgumentOutOfRangeException for any
        /// other value.
        /// </summary>
        internal static PropertyDataType FromHostViews(this DataType type)
        {
            switch (type)
            {
                case DataType.Boolean: return PropertyDataType.Boolean;
                case DataType.DateTime: return PropertyDataType.DateTime;
                case DataType.Decimal: return PropertyDataType.Decimal;
                case DataType.String: return PropertyDataType.String;
                case DataType.ImageInfo: return PropertyDataType.ImageInfo;
                case DataType.Long: return PropertyDataType.Long;
                default: throw new ArgumentOutOfRangeException(nameof(type));
            }
        }

        /// <summary>
        /// Unlike the other enum mappings, an unlisted log type falls back to Information instead
        /// of throwing.
        /// </summary>
        internal static Autodesk.Common.Logging.LogType FromHostViews(this global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LogType logType)
        {
            switch (logType)
            {
                case global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LogType.Information:
                    return Autodesk.Common.Logging.LogType.Information;
                case global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LogType.Debug:
                    return Autodesk.Common.Logging.LogType.Debug;
                case global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LogType.Fatal:
                    return Autodesk.Common.Logging.LogType.Fatal;
                case global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LogType.Verbose:
                    return Autodesk.Common.Logging.LogType.Verbose;
                case global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LogType.Error:
                    return Autodesk.Common.Logging.LogType.Error;
                case global::Melvitia.AddInFramework.DataSourceProviders.HostViews.V1500.LogType.Warning:
                    return Autodesk.Common.Logging.LogType.Warning;
                default:
                    return Autodesk.Common.Logging.LogType.Information;
            }
        }

        /// <summary>
        /// A null array gives null; otherwise the Id of each identifier is collected into an array.
        /// </summary>
        internal static IEnumerable<string> FromHostViews(this Identifier[] values)
        {
            return values?.Select(v => v.Id).ToArray();
        }

        /// <summary>
        /// A null array gives null here, not an empty array as the outward converters do.
        /// </summary>
        internal static KeyValuePair<string, string>[] FromHostViews(this KeyValuePair[] properties)
        {
            return properties?.Select(p => new KeyValuePair<string, string>(p.Key, p.Value)).ToArray();
        }

        /// <summary>
        /// A null array gives null; otherwise each element goes through the single-pair overload
        /// below.
        /// </summary>
        internal static KeyValuePair<string, string>[] FromHostViewsNonNullableKeyValue(this KeyValuePair[] properties)
        {
            return properties?.Select(FromHostViewsNonNullableKeyValue).ToArray();
        }

        /// <summary>
        /// Each element goes through Check.IsNotNull before its Key and Value are copied.
        /// </summary>
        internal static KeyValuePair<string, string> FromHostViewsNonNullableKeyValue(this KeyValuePair kvp)
        {
            Autodesk.Extensions.Check.IsNotNull(kvp, nameof(kvp));

            return new KeyValuePair<string, string>(kvp.Key, kvp.Value);
        }
    }
}
