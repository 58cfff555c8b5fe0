/*
 * Runs a remote export of one item and saves the resulting derivative file locally, reporting only
 * success or failure. TranslateItem reads the namespace from the work-in-progress connection,
 * builds a JSON export request from the translation type and optional custom parameters, and
 * fetches and parses the item's design description. It then registers the export through the
 * derivative connection and polls that connection's export manifest on a background task until a
 * terminal status appears. Finally, it downloads the matching derivative into the output folder.
 * Most failures inside TranslateItem are turned into a Failed response rather than thrown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.IO;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.Extensions;
using Melvitia.Connector.Forge.Common.Connections;
using Melvitia.Connector.Forge.Common.Exceptions;
using Melvitia.Derivative;
using Newtonsoft.Json.Linq;
using Autodesk.Derivatives.Client.Entities.DesignDescription;
using Directory = System.IO.Directory;
using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;

namespace Melvitia.Connector.Forge.Common
{
    internal class TranslationHelper
    {
        #region Private Properties
        /// <summary>
        /// Upper bound, in seconds, on the wait for polling to finish: 7200 seconds is two hours.
        /// With a 5-second poll interval, that allows roughly 1440 manifest checks.
        /// </summary>
        private const double check_status_timeOut = 7200;
        private IWipConnection WipConnection { get; }
        private IDerivativeConnection DsConnection { get; }
        #endregion
        #region Private Fields
        /// <summary>
        /// Used only to supply a request id when fetching the design description; the constructor
        /// does not null-check it.
        /// </summary>
        private readonly ExecutionContext _executionContext;
        #endregion

        /// <summary>
        /// Both connections must be non-null or ArgumentNullException is thrown; the execution
        /// context is stored as given.
        /// </summary>
        public TranslationHelper(ExecutionContext executionContext, IWipConnection wipConnection, IDerivativeConnection dsConnection)
        {
            if (wipConnection == null)
            {
                throw new ArgumentNullException(nameof(wipConnection));
            }

            if (dsConnection == null)
            {
                throw new ArgumentNullException(nameof(dsConnection));
            }

            WipConnection = wipConnection;
            DsConnection = dsConnection;
            _executionContext = executionContext;
        }

        /// <summary>
        /// Returns a Success response carrying the local file path only when every step passes;
        /// otherwise returns a Failed response with a null path.
        /// </summary>
        public TranslationResponse TranslateItem(Item item, string translationType, string outputPath, StringProperty[] customParameters, CancellationToken cancellationToken)
        {
            Urn itemUrn;
            string optionsId;
            // This call sits outside the try block, so its exceptions reach the caller instead of
            // becoming a Failed response.
            var systemData = WipConnection.GetSystemData(cancellationToken);
            string namespaceAcm = systemData.AcmNamespace;
            try
            {
                // Step 1: check item id
                itemUrn = Urn.FromString(item.Id);
                // Step 2: parse custom parameters
                string advanced = null;
                string channelName = null;
                bool force = false;
                // Parameter names match case-insensitively and unknown names are ignored. If a
                // name repeats, the last occurrence wins.
                if (customParameters != null)
                {
                    foreach (var parameter in customParameters)
                    {
                        if (parameter.Name.Equals("advanced", StringComparison.OrdinalIgnoreCase))
                        {
                            advanced = parameter.Value;
                        }
                        else if (parameter.Name.Equals("channel", StringComparison.OrdinalIgnoreCase))
                        {
                            channelName = parameter.Value;
                        }
                        else if (parameter.Name.Equals("force", StringComparison.OrdinalIgnoreCase))
                        {
                            // Only a value equal to "true", in any letter case, turns force on;
                            // any other value leaves it false.
                            force = parameter.Value.Equals("true", StringComparison.OrdinalIgnoreCase);
                        }
                    }
                }

                // Step 3: Build export object
                optionsId = null;
                // optionsId stays null unless "advanced" holds a non-empty string. When set, it is
                // later used to pick the matching manifest entry.
                var exportObject = BuildExportObject(translationType, advanced, ref optionsId);
                // An empty object comes back when "advanced" parses as JSON that is not an object,
                // for example an array. Malformed JSON throws instead and ends in the catch below.
                if (exportObject == null || exportObject.Count == 0)
                {
                    return new TranslationResponse()
                    {
                        LocalPath = null,
                        Status = TranslationResponse.TranslationStatus.Failed
                    };
                }

                // Step 4: get design description
                var designDescription = GetDesignDescription(itemUrn, cancellationToken)
                    ?? throw new ForgeCommonException("Failed to get design description of the item.");

                // Step 5: trigger translation
                var response = TriggerTranslation(itemUrn, designDescription, exportObject, force, channelName, namespaceAcm, cancellationToken);
                // The export service's result must be "Success" or "Created", compared
                // case-insensitively. A null result throws here and also ends as Failed.
                if (!response.Equals("Success", StringComparison.OrdinalIgnoreCase) && 
                    !response.Equals("Created", StringComparison.OrdinalIgnoreCase))
                {
                    throw new ForgeCommonException("Failed to trigger the translation.");
                }

                // Step 6: wait for translation complete
                var task = Task.Run(() =>
                {
                    // Polling runs on a thread-pool task so the calling thread can bound its wait.
                    // Timing out only stops the wait; it does not end the loop.
                    return WaitForTranslationComplete(itemUrn.ToString(), translationType, optionsId, namespaceAcm, cancellationToken); ;
                });
                // If polling throws, Wait rethrows the exception wrapped in an AggregateException,
                // which the catch below turns into Failed.
                if (!task.Wait(TimeSpan.FromSeconds(check_status_timeOut)))
                {
                    throw new ForgeCommonException(string.Format(CultureInfo.CurrentCulture, "Timeout! Translation could not finish within {0} second.", check_status_timeOut));
                }

                // Step 7: get translation status
                var status = task.Result;
                // A terminal status of "failed" or "timeout" reaches this check and is rejected.
                if (!status.Status.Equals("success", StringComparison.OrdinalIgnoreCase))
                {
                    throw new ForgeCommonException(string.Format(CultureInfo.CurrentCulture, "Some error occurs during the translation. Error status is '{0}'", status.Status));
                }

                // Step 8: get download urn
                string derivativeUrn = status.Urn;
                if (string.IsNullOrEmpty(derivativeUrn))
                {
                    throw new ForgeCommonException("Could not get the derivative URN for downloading.");
                }

                // Step 9: download the derivative
                // Create the output directory if need
                if (!Directory.Exists(outputPath))
                {
                    Directory.CreateDirectory(outputPath);
                }

                // Build output path
                string localFilePath = Path.Combine(outputPath,
                                                    Path.GetFileNameWithoutExtension(item.Name) + Path.GetExtension(derivativeUrn));
                if (!DownloadDerivative(derivativeUrn, localFilePath, namespaceAcm, cancellationToken))
                {
                    throw new ForgeCommonException(string.Format(CultureInfo.CurrentCulture, "Failed to download the derivative '{0}'.", derivativeUrn));
                }

                return new TranslationResponse()
                {
                    LocalPath = new FilePath(localFilePath),
                    Status = TranslationResponse.TranslationStatus.Success
                };
            }
            catch
            {
                // Every exception raised after the namespace lookup, including timeouts and
                // cancellations, ends here. The specific reason is not passed back to the caller.
                return new TranslationResponse()
                {
                    LocalPath = null,
                    Status = TranslationResponse.TranslationStatus.Failed
                };
            }
        }

        /// <summary>
        /// Returns the first manifest entry whose status is success, failed or timeout. A null
        /// entry or a non-terminal status means another check after a 5-second sleep. The loop has
        /// no exit other than these returns or an exception.
        /// </summary>
        private DesignManifestItem WaitForTranslationComplete(string itemUrn, string exportType, string optionsId, 
                                                              string acmNamespace,
                                                              CancellationToken cancellationToken)
        {
            while(true)
            {
                var item = GetTranslationStatus(itemUrn, exportType, optionsId, acmNamespace, cancellationToken);
                if (item != null)
                {
                    if (item.Status.Equals("success", StringComparison.OrdinalIgnoreCase) ||
                        item.Status.Equals("failed", StringComparison.OrdinalIgnoreCase) ||
                        item.Status.Equals("timeout", StringComparison.OrdinalIgnoreCase))
                    {
                        return item;
                    }
                }

                // sleep
                System.Threading.Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// Build the export parameter object.
        /// </summary>
        private static JObject BuildExportObject(string exportType, string rawOptions, ref string optionsIdentifier)
        {
            // Stays null when no advanced options are given, so the request then carries a null
            // "advanced" value.
            JObject advancedOptions = null;
            if (!string.IsNullOrEmpty(rawOptions))
            {
                advancedOptions = JToken.Parse(rawOptions) as JObject;
                if (advancedOptions == null)
                    return new JObject();

                // The options identifier is the UTF-8 Base64 form of the serialized options with
                // trailing '=' padding removed. Identical option text therefore always yields the
                // same identifier.
                var pureString = advancedOptions.ToString();
                byte[] tempStr = Encoding.UTF8.GetBytes(pureString);
                optionsIdentifier = Convert.ToBase64String(tempStr, Base64FormattingOptions.None).TrimEnd('=');
                // The identifier is computed before this key is added, so it covers only the
                // caller's options. If the options already contain this key, Add throws and the
                // translation fails.
                advancedOptions.Add("advanced_options_id", JToken.FromObject(optionsIdentifier));
            }

            var exportTypeObj = new JObject()
            {
                { "type", JToken.FromObject(exportType) },
                { "advanced", advancedOptions }
            };
            // The resulting request shape is {"to":[{"type":exportType,"advanced":options}]}.
            var exportToObj = new JObject()
            {
                {
                    "to", new JArray() { exportTypeObj }
                }
            };
            return exportToObj;
        }

        private DesignDescriptionRoot GetDesignDescription(Urn itemUrn, CancellationToken cancellationToken)
        {
            // Fetches the raw description tagged with the context's request id and hands it to the
            // parser. A null parse result makes TranslateItem fail.
            var rawDesign = WipConnection.GetDesignDescription(itemUrn, _executionContext.GetRequestId(), cancellationToken);
            return DesignDescriptionParser.Parse(rawDesign);
        }

        private string TriggerTranslation(Urn itemUrn, DesignDescriptionRoot designDescription,
                                          JObject exportTo, bool bForce, string channel, 
                                          string acmNamespace,
                                          CancellationToken cancellationToken)
        {
            var response = DsConnection.RegisterExportDesign(itemUrn.ToString(), designDescription, exportTo, bForce, channel,
                                                             acmNamespace, cancellationToken);
            // Null-conditional access yields null when either the response or its body is missing.
            return response?.Body?.Result;
        }

        private DesignManifestItem GetTranslationStatus(string itemUrn, string exportType, string optionsId, 
                                                        string acmNamespace,
                                                        CancellationToken cancellationToken)
        {
            string rawManifest = DsConnection.GetExportManifestRaw(
                                                itemUrn.ToString(CultureInfo.InvariantCulture),
                                                acmNamespace,
                                                cancellationToken);

            var parser = new DesignManifestParser();
            // Entries are filtered by export type and options identifier; the result may be null
            // or empty, which causes another poll.
            var manifests = parser.Parse(rawManifest, exportType, optionsId);
            if (manifests == null || !manifests.Any())
            {
                return null;
            }

            // If only one result, return it
            // Otherwise, try to return the first one without user-defined formatting options
            if (manifests.Count() == 1) 
            {
                return manifests.First(); 
            }
            else if (optionsId == null)
            {
                return manifests.FirstOrDefault(i => i.OptionsKey == null);
            }

            return null;
        }

        private bool DownloadDerivative(string derivativeUrn, string saveAs, string acmNamespace, CancellationToken cancellationToken)
        {
            // FileMode.Create truncates any existing file at that path. The file stays on disk
            // even when the download reports false.
            using (FileStream stream = new FileStream(saveAs, FileMode.Create, FileAccess.Write))
            {
                // Percent-encodes characters such as ':' and '/' in the URN before it is passed to
                // the content request.
                string encodedDerivativeUrn = Uri.EscapeDataString(derivativeUrn);
                return DsConnection.GetDerivativeContent(encodedDerivativeUrn, stream, acmNamespace, cancellationToken);
            }
        }

    }
}
